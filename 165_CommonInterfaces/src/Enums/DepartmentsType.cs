namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Ведомство, в которое направляется доверенность. Center (the tax office that 075's create sends to), Fns and FNS
    /// name the same department.
    /// </summary>
    public enum DepartmentsType
    {
        Center,
        Fns = Center,
        FNS = Fns,
        Pfr,
        Fss,
        Fsrar
    }
}
