/*
 * Data for a new PoA, whose dates, unlike those of IPoADocInfo, cannot be null.
 */
using System;

namespace PoA.Interface.Models
{
    public interface INewPoAInfo
    {
        string Number { get; }
        DateTime DateFrom { get; }
        DateTime ExpireDate { get; }
        ITrustedPartDescription From { get; }
        ITrustedPartDescription To { get; }
        string SenderBox { get; }
    }
}
