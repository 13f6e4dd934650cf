/*
 * Contract for an asynchronous conversion check, given a doc-flow type and sodFlowId.
 */
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.InputHandler.ConvertChecker
{
    internal interface IContainerConvertChecker
    {
        Task CheckConvertAsync(DocFlowType docFlowType, string sodFlowId);
    }
}
