namespace PFR_EmplHistoryView.Service
{
    /// <summary>
    /// Groups of the power-of-attorney form's fields (the numbers given to <see cref="ValueInfo"/>).
    /// </summary>
    public enum RequiredFidlsTypeEnum
    {
        Common = 0,
        Representative = 10,
        RepresentativeUl = 11,
        RepresentativeIp = 12,
        PolicyholderIp = 21,
        PolicyholderUl = 22,
        PhysFace = 123
    }
}
