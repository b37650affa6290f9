/*
 * Carries a DeviceInfo, a ticket id, a data string tagged with a serialization version string, and
 * a TimeLeft TimeSpan. The TimeSpan type comes from the System import.
 */
using System;
using Bellaria.System;



namespace RaceCentral.Azure.Models
{
    public class PlayerGameData
    {
        public PlayerGameData()
        {
        }

        public DeviceInfo DeviceInfo { get; set; }

        public string TicketId { get; set; }

        public string DataString { get; set; }

        public string SerializationVersion { get; set; }

        public TimeSpan TimeLeft { get; set; }
    }
}
