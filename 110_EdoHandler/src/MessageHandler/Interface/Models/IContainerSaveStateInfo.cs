namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// Save state of a container; nothing reads it through this interface.
    /// </summary>
    public interface IContainerSaveStateInfo
    {
    }
}
