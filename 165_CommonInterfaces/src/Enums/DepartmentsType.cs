namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Ведомство, в которое направляется доверенность. FNS names the same department as Fns.
    /// </summary>
    public enum DepartmentsType
    {
        Center,
        Fns,
        FNS = Fns,
        Pfr,
        Fss,
        Fsrar
    }
}
