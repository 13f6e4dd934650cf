/*
 * A serializable two-value enum: OnDepartmentLevel is 0 and OnEmployeeLevel is 1 by implicit
 * numbering.
 */
using System;

namespace RalleTro.WELTERIX.Common
{
    [Serializable]
    public enum CryptographicMode
    {
        OnDepartmentLevel,

        OnEmployeeLevel
    }
}
