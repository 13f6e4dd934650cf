using System.Threading.Tasks;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor.PostProcessors
{
    /// <summary>
    /// Department step run on an outgoing container after it is built.
    /// </summary>
    public interface IDocumentPostProcessor
    {
        DepartmentType SupportDepartType { get; }

        Task PostProcessAsync(IContainer container, IMkResultAdapter mkResultAdapter);
    }
}
