namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Вид участника доверенности.
    /// </summary>
    public enum OrgType
    {
        Person,
        Company,
        NaturalPerson,
        LegalPerson,
        UL
    }
}
