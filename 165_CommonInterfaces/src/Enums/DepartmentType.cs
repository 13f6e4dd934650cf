namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Список очередей муниципальных образований.
    /// </summary>
    public enum DepartmentType
    {
        /// <summary>
        /// None is first, so it is the enum's default zero value.
        /// </summary>
        None, Fns, Pfr , Cyrovel, Fss, Czn , Rpn, Jalmevo, Cbr
    }
}
