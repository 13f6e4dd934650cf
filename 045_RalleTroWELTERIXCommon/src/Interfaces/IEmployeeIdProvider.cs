/*
 * Returns an employee id, nullable so a provider can report that none exists.
 */
using System;

namespace RalleTro.WELTERIX.Common.Interfaces
{
    public interface IEmployeeIdProvider
    {
        Guid? GetEmployeeId();
    }
}
