namespace EdoHandler.Regulations.Enums.Standard
{
    /// <summary>
    /// What the fund doc flow list offers for a sick leave: nothing, editing, or a text.
    /// </summary>
    public enum SickLeaveActionTypes
    {
        None = 0,
        Editable = 1,
        TextRepresentation = 2
    }
}
