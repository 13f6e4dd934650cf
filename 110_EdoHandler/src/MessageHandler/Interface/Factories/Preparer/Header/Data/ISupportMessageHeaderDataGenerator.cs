using EdoHandler.MessageHandler.Interface.Models;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Header.Data
{
    /// <summary>
    /// Builds the department data of a mail header.
    /// </summary>
    public interface ISupportMessageHeaderDataGenerator
    {
        DepartmentType SupportDepartType { get; }

        object GenData(IHeaderData headerData);
    }
}
