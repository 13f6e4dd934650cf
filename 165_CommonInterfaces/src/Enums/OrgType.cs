namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Вид участника доверенности.
    /// </summary>
    public enum OrgType
    {
        Person,
        Company,
        UL,

        // The names under which 167's PoACreation and 086's OldFormatProvider set and read them; 086's ON_DOVEL mapper
        // reads Person and Company.
        NaturalPerson = Person,
        LegalPerson = Company
    }
}
