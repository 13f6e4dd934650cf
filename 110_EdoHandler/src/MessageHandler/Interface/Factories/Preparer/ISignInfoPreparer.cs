/*
 * Contract for asynchronously building the list of SignInfo entries for one document, with the
 * transaction type as an input to the generation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using SignInfo = Common.Interfaces.Models.Common.SignInfo;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer
{
    public interface ISignInfoPreparer
    {
        Task<List<SignInfo>> Generate(TransactionType transactionType,
            IDocumentWithContent document);
    }
}
