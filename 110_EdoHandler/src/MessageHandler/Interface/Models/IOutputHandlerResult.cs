namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// Result of an outgoing container: the mail header to send it with.
    /// </summary>
    public interface IOutputHandlerResult
    {
        string MailHeader { get; }
    }
}
