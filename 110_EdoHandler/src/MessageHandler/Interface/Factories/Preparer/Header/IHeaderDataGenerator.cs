using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.Regulations.Models.HeaderGenerator;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Header
{
    /// <summary>
    /// Builds the header description of an outgoing container.
    /// </summary>
    public interface IHeaderDataGenerator
    {
        NewHeaderDescription GetHeaderDescription(IHeaderData headerData);
    }
}
