using System.Threading.Tasks;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.Regulations.Interfaces.Handlers.MkResult
{
    /// <summary>
    /// Runs the format check over the documents of a container.
    /// </summary>
    public interface IMkResultBuilder
    {
        Task<IMkResultAdapter> BuildAsync(IContainer container, bool useMkOnline = true, bool withContent = true);
    }
}
