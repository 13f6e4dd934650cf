namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// Transaction and doc flow of a saved container; nothing reads them through this interface.
    /// </summary>
    public interface IContainerShortDescription
    {
    }
}
