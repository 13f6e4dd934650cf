namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Description
{
    /// <summary>
    /// Factory of department descriptions; nothing calls it.
    /// </summary>
    public interface IDescriptionFactory
    {
    }
}
