/*
 * Builds the support-message header data for the Rpn department, which the factory selects through
 * SupportDepartType. The data holds a fixed format version and plugin name, the code of the
 * package's transaction type, and headerData.From as the user id.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Header.Data;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.Regulations.JetBrains.Annotations;
using EdoHandler.Regulations.Models.HeaderGenerator.Department;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.MessageHandler.Preparer.Header.Data
{
    [UsedImplicitly]
    internal class RpnSupportMessageHeaderDataGenerator : ISupportMessageHeaderDataGenerator
    {
        public DepartmentType SupportDepartType => DepartmentType.Rpn;

        /// <summary>
        /// Each call returns a new object; only TransactionCode and UserId depend on the input.
        /// </summary>
        public object GenData(IHeaderData headerData)
        {
            return new RpnSupportMessageHeaderData
            {
                FormatVersion = "1.0",
                PluginName = "RPN",
                TransactionCode = headerData.Container.Package.TransactionType.GetCode(),
                UserId = headerData.From
            };
        }
    }
}
