/*
 * Title, text and optional data strings, like MessageData but with no Id or sender.
 */
namespace RaceCentral.Azure.Models
{
    public class ServerMessageData
    {
        public ServerMessageData()
        {
        }

        public string Title { get; set; }

        public string Text { get; set; }

        public string OptionalData { get; set; }
    }
}
