namespace EdoHandler.Regulations.Interfaces.Handlers
{
    /// <summary>
    /// Whether a reading confirmation is still due for a fund document.
    /// </summary>
    public enum NeedSendResponseState
    {
        NoNeed,
        NeedSend,
        AlreadySent
    }
}
