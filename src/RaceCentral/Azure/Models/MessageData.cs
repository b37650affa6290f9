/*
 * Message record with an Id, a full Player as sender, a title, text and an optional data string.
 * ResponsibleMessageData adds a receiver.
 */
namespace RaceCentral.Azure.Models
{
    public class MessageData
    {
        public MessageData()
        {
        }

        public string Id { get; set; }

        public Player Sender { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public string OptionalData { get; set; }
    }
}
