using System.Threading.Tasks;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.ReadingConfirmationContainerSender
{
    /// <summary>
    /// Builds and sends the reading confirmation of a fund doc flow.
    /// </summary>
    public interface IReadingConfirmationContainerSender
    {
        Task<bool> PrepareAsync(long idDocFlow);
    }
}
