/*
 * Builds the support-message header data for the Pfr department, which the factory selects through
 * SupportDepartType. The data holds a fixed plugin name and message type, the numeric code of the
 * package's transaction type, and the registration number taken from the header data.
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
    internal class PfrSupportMessageHeaderDataGenerator : ISupportMessageHeaderDataGenerator
    {
        public DepartmentType SupportDepartType => DepartmentType.Pfr;

        /// <summary>
        /// Each call returns a new header data object; only TransactionCode and RegNum depend on
        /// the input.
        /// </summary>
        public object GenData(IHeaderData headerData)
        {
            return new PfrSupportMessageHeaderData
            {
                PluginName = "ЭДО ПФР",
                TransactionCode = headerData.Container.Package.TransactionType.GetCode(),
                MsgType = "PFR",
                RegNum = headerData.RegNum
            };
        }
    }
}
