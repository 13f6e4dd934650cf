using System;
using System.Collections.Generic;
using DossierInterfaces;

namespace PFR_EmplHistoryInterfaces
{
    /// <summary>
    /// What the host hands to the mass form: the organisations, and the callback that gets each written request file
    /// with the credentials of its organisation.
    /// </summary>
    public interface IStartupParametrsMass
    {
        IEnumerable<IOrganizationParametrsMass> OrganizationsParametrs { get; }
        Action<string, IAuthByLoginParam> Callback { get; }
    }
}
