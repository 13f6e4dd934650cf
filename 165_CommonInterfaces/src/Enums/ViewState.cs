namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Состояние web-представления; NeedPreInit until the view has been initialized.
    /// </summary>
    public enum ViewState
    {
        NeedPreInit,
        Success,
        ProblemInit
    }
}
