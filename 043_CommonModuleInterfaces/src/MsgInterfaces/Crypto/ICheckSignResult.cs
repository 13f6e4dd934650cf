/*
 * Contract for a signature check result: signature count, overall verdict and per-signature
 * details.
 */
using System.Collections.Generic;

namespace CommonModule.Interfaces.MsgInterfaces.Crypto
{
    public interface ICheckSignResult
    {
        long SgnsCount { get; }
        bool IsSignOk { get; }
        IEnumerable<ISgnsInfo> SgnsInfo { get; set; }
    }

    
}
