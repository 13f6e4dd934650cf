namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Container
{
    /// <summary>
    /// Prepares the containers of the social fund EFS messages.
    /// </summary>
    public interface IEfsMessageHandler
    {
    }
}
