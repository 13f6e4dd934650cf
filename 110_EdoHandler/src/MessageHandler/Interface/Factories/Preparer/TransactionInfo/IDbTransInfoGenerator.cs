using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Interfaces.Models.DocFlowTrans;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo
{
    /// <summary>
    /// Builds the transaction data that is stored for a container.
    /// </summary>
    public interface IDbTransInfoGenerator
    {
        Task<TransInfo> CreateAnswerDataAsync(IContainer container, DateTime date);

        Task<TransInfo> GenerateTransInfoAsync(IContainer container, IMkResultAdapter mkResultAdapter, DateTime date);

        Task<DocFlowTransInfo> GenerateTransCommonInfoAsync(DbTransInfo dbTransInfo, IMkResultAdapter mkResultAdapter, IList<IDocumentWithContent> documents);
    }
}
