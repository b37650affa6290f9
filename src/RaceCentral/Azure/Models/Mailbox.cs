/*
 * Groups four lists: server messages, cup results, event results and MyTracksRewards reward data.
 * The constructor creates none of them, so each is null until assigned.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class Mailbox
    {
        public Mailbox()
        {
        }

        public List<ServerMessageData> ServerMessages { get; set; }

        public List<CupResultData> CupResults { get; set; }

        public List<EventResultData> EventResults { get; set; }

        public List<RewardData> MyTracksRewards { get; set; }
    }
}
