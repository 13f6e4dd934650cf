/*
 * Builds the package description of a new transaction, either as the first one of a document flow
 * or following a stored one.
 */
using System;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Interfaces.PackageDesc;

namespace TransactionBuilder.Interfaces
{
    /// <summary>
    /// Описание пакета новой транзакции: первой в документообороте или следующей за сохранённой.
    /// </summary>
    public interface ITransPackageDescBuilder
    {
        /// <summary>
        /// Also hands back, through the out parameter, the transaction information of the stored
        /// transaction that the new description follows.
        /// </summary>
        IPackageDesc BuildPackageDescFromOlder<TEnum>(ITransBuildInfo buildInfo, out ITransInfo prevTransPackageDesc)
            where TEnum : Enum;

        /// <summary>
        /// Both type parameters must be enums; nothing here ties them to a previous transaction.
        /// </summary>
        IPackageDesc BuildPackageDescForNew<TDocCircTypeEnum, TTransEnum>(ITransBuildInfo buildInfo)
            where TDocCircTypeEnum : Enum
            where TTransEnum : Enum;
    }
}
