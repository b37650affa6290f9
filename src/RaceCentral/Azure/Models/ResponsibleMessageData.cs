/*
 * MessageData plus a receiver, which is a full Player like the sender.
 */
namespace RaceCentral.Azure.Models
{
    public class ResponsibleMessageData : MessageData
    {
        public ResponsibleMessageData()
        {
        }

        public Player Receiver { get; set; }
    }
}
