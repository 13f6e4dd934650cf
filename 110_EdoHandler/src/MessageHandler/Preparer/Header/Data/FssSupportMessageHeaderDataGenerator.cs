/*
 * Supplies the extra header payload for Fss transactions: a fixed plugin name plus the code of the
 * package's transaction type.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Header.Data;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.Regulations.Models.HeaderGenerator.Department;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;


namespace EdoHandler.MessageHandler.Preparer.Header.Data
{
    /// <inheritdoc />
    internal class FssSupportMessageHeaderDataGenerator : ISupportMessageHeaderDataGenerator
    {
        public DepartmentType SupportDepartType => ZalneTro.Departments.DepartmentType.Fss;

        public object GenData(IHeaderData headerData)
        {
            // The result is returned as a plain object, so each department's generator can return
            // a payload of its own shape.
            return new FssSupportMessageHeaderData()
            {
                PluginName = "ФСС",
                TransactionCode = headerData.Container.Package.TransactionType.GetCode()
            };
        }
    }
}
