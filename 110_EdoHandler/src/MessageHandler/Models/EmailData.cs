/*
 * Carries a message id and a mid string together.
 */
namespace EdoHandler.MessageHandler.Models
{
    public class EmailData
    {
        public string MessageId { get; set; }
        public string MidMessage { get; set; }
    }
}
