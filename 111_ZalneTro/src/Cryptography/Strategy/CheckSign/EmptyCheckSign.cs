/*
 * No-op check strategy: it completes at once with a new empty list, the same shape the real checks
 * return for an unsigned document.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Models.CheckSign;
using ZalneTro.Abstractions.Strategy.CheckSign;

namespace ZalneTro.Cryptography.Strategy.CheckSign
{
    internal class EmptyCheckSign : ICheckSign
    {
        public Task<IList<CheckSignResult>> Check(TransactionType transaction, IDocumentWithContent document)
        {
            return Task.FromResult<IList<CheckSignResult>>(new List<CheckSignResult>());
        }
    }
}
