using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Interfaces.PackageDesc.PackageCommunication;
using System.Collections.Generic;
using Common.Interfaces.Enums;

namespace CommonModule.Interfaces.PackageDesc
{
    /// <summary>
    /// Returned by IDataPreparer.GetAllPackageDescByInputData. DocCircType and TransactionType are
    /// ITypeOf values, which carry both an int code and a string. Sender must be read according to
    /// SenderType. Every member is settable, including the document list and the extra data
    /// dictionary, so later steps can replace whole parts of the description.
    /// </summary>
    public interface IPackageDesc
    {
        #region TmpSupport
        /// <summary>
        /// Version of format
        /// </summary>
        string FormatVersion { get; set; }

        /// <summary>
        /// Document flow ID
        /// </summary>
        string DocFlowId { get; set; }

        /// <summary>
        /// Version of programm
        /// </summary>
        string ProgrammVersion { get; set; }
        #endregion

        /// <summary>
        /// Document flow type Code
        /// </summary>
        ITypeOf DocCircType { get; set; }

        /// <summary>
        /// Transaction Type Code
        /// </summary>
        ITypeOf TransactionType { get; set; }

        /// <summary>
        /// Information about Recepient
        /// </summary>
        IPackageRecepient Recepient { get; set; }

        /// <summary>
        /// Sender's type information
        /// </summary>
        IPackageSenderType SenderType { get; set; }

        /// <summary>
        /// Sender information (type based on SenderType)
        /// </summary>
        IPackageSender Sender { get; set; }

        /// <summary>
        /// Package documents info
        /// </summary>
        IEnumerable<IDoc> PackageDocs { get; set; }

        /// <summary>
        /// Supporting info about info
        /// </summary>
        Dictionary<string, List<string>> CommonPackageExtrData { get; set; }

        /// <summary>
        /// Заполняется при извлечении данных из пакета
        /// Используется при проверке на подвисание в отладке
        /// </summary>
        TransactionState TransStatus { get; set; }
    }
}
