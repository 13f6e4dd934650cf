namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Description
{
    /// <summary>
    /// Description text of an outgoing transaction; nothing asks for it through this interface.
    /// </summary>
    public interface IDescription
    {
    }
}
