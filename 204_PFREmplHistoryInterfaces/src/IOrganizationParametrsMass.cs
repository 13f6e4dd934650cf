using System.Collections.Generic;

namespace PFR_EmplHistoryInterfaces
{
    /// <summary>
    /// An organisation of the mass form: all its PFR registration numbers, and the password that goes with its
    /// mailing address as login.
    /// </summary>
    public interface IOrganizationParametrsMass : IOrganizationParametrsBase
    {
        IEnumerable<string> Rns { get; }
        string Password { get; }
    }
}
