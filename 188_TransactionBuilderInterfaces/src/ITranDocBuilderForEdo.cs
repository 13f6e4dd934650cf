/*
 * Builds a transaction for one document-flow type; TypeOfEdo is the value, of any enum, that the
 * builder serves.
 */
using System;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;

namespace TransactionBuilder.Interfaces
{
    /// <summary>
    /// Построитель транзакций одного типа документооборота.
    /// </summary>
    public interface ITranDocBuilderForEdo<TDocFlowType> where TDocFlowType : Enum
    {
        TDocFlowType TypeOfEdo { get; }

        ITransInfo Build(ITransBuildInfo buildInfo);
    }
}
