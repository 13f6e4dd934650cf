namespace EdoHandler.MessageHandler.Interface.Models.DocumentPraparer
{
    /// <summary>
    /// Transaction and main document dictionary that documents are prepared with; nothing reads them through it.
    /// </summary>
    public interface IBaseInfoForPreparing
    {
    }
}
