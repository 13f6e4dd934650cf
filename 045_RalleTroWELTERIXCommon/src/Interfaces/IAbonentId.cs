/*
 * Exposes a non-nullable abonent identifier on the implementing object.
 */
using System;

namespace RalleTro.WELTERIX.Common.Interfaces
{
    public interface IAbonentId
    {
        Guid AbonentId { get; }
    }
}
