/*
 * Builds the package description of a transaction: docflow and transaction type, sender,
 * recipient, sender type, extra data and versions. BuildPackageDescForNew takes the parties from
 * the department's IDocSourceFiller, chosen from a factory filled in the constructor.
 * BuildPackageDescFromOlder loads the stored transaction whose code is one lower and deserializes
 * its JSON metadata. It then builds a reply with sender and recipient swapped and also hands back
 * the earlier TransInfo. Both methods label codes through GetEnumInfoByCode and set the status to
 * NonState.
 */
using System;
using System.Collections.Generic;
using Common.Interfaces.Enums;
using CommonModule.CommonFactory;
using CommonModule.Interfaces.BaseFactory;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Interfaces.PackageDesc.Common;
using DbAbstr.Interfaces;
using DbAbstr.Interfaces.Exception;
using DbAbstr.Interfaces.TblDecl;
using Helper.Static;
using Helper.Static.Serialization;
using MessageBroker.Messages.Dto.PackageDesc.Common;
using MessageBroker.Messages.Dto.PackageDesc.PackageCommunication;
using TransactionBuilder.Interfaces;
using TransactionBuilder.Interfaces.Filler;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc;
using PackageDesc = MessageBroker.Messages.Dto.PackageDesc.PackageDesc;


namespace TransactionBuilder.Support
{
    /// <summary>
    /// Предоставляет методы для создания информации о пакете, содержащую информацию об отправителе, получателе и информацию по документообороту
    /// </summary>
    public class TransPackageDescBuilder : ITransPackageDescBuilder
    {
        /// <summary>
        /// Source of stored docflow transactions; only BuildPackageDescFromOlder reads from it.
        /// </summary>
        private readonly IDbOperation _dbOp;
        /// <summary>
        /// Maps a department to its IDocSourceFiller; only BuildPackageDescForNew uses it.
        /// </summary>
        private readonly IBaseFactoryDepartment<IDocSourceFiller> _docSourceDepFactory;

        /// <summary>
        /// Written into ProgrammVersion of every package built by both methods.
        /// </summary>
        private const string ProgrammVersion = "Референт 2.4.2.";

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="dbOp"></param>
        /// <param name="docSourceFillers"></param>
        public TransPackageDescBuilder(IDbOperation dbOp, IEnumerable<IDocSourceFiller> docSourceFillers)
        {
            _dbOp = dbOp;
            _docSourceDepFactory = new BaseFactoryDepartment<IDocSourceFiller>();
            InitFactory(docSourceFillers);
        }

        /// <summary>
        /// Инициализация фабрики
        /// </summary>
        /// <param name="docSourceFillers"></param>
        private void InitFactory(IEnumerable<IDocSourceFiller> docSourceFillers)
        {
            foreach (var docSourceFiller in docSourceFillers)
            {
                _docSourceDepFactory.AddInstance(docSourceFiller.DepartmentType, docSourceFiller);
            }
        }

        /// <summary>
        /// Создаёт информацию о пакете, 
        /// выполняя поиск данных о предыдущей операции по документообороту и 
        /// строит необходиую информацию о документообороте на её основе
        /// </summary>
        /// <param name="buildInfo"></param>
        /// <param name="prevTransPackageDesc"></param>
        /// <typeparam name="TEnum"></typeparam>
        /// <returns>Построенную информацию о пакете</returns>
        public IPackageDesc BuildPackageDescFromOlder<TEnum>(ITransBuildInfo buildInfo, out ITransInfo prevTransPackageDesc) where TEnum : Enum
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException(nameof(buildInfo));
            }

            // The previous transaction is taken to be the code one lower in the same docflow, so
            // creating transaction 5 reads stored transaction 4.
            var prevTrans = buildInfo.TransTypeForCreate - 1; //Предыдущая транзакция
            IDocFlowTrans docFlowTrans;

            try
            {
               docFlowTrans = _dbOp.GetDocFlowTranOperator.GetByParam(buildInfo.DocFlowId, buildInfo.DocflowType, prevTrans);
            }
            catch (EntryNotFoundException)
            {
                // A missing entry becomes a plain Exception naming the looked-up code and docflow
                // id; other database errors pass through unchanged.
                throw new Exception($"Не найдена предыдущая транзакция ({prevTrans}) документооборота с id {buildInfo.DocFlowId}");
            }

            // MetaInfo holds the earlier TransInfo as JSON. The reads below need its PackageDesc
            // with Sender and Recepient set, or they throw NullReferenceException.
            prevTransPackageDesc = JsonSerializationHelper.JsonDeserialize<TransInfo>(docFlowTrans.MetaInfo);
            // The caller's buildInfo is changed here: its DocflowType is replaced by the stored
            // one, so code after this call sees the stored docflow type.
            buildInfo.DocflowType = docFlowTrans.DocFlowType;

            // The reply goes back the way the earlier package came: its sender becomes the
            // recipient and its recipient the sender. SenderType, docflow type, format version and
            // extra data are carried over, and CommonPackageExtrData is the same dictionary
            // instance as in the deserialized object.
            return new PackageDesc
            {
                DocFlowId = buildInfo.DocFlowId,
                DocCircType = prevTransPackageDesc.PackageDesc.DocCircType,
                TransactionType = GetEnumInfoByCode<TEnum>(buildInfo.TransTypeForCreate),
                Recepient = new PackageRecepient
                {
                    
                    Identifier = prevTransPackageDesc.PackageDesc.Sender.Identifier,
                    Type = prevTransPackageDesc.PackageDesc.Sender.Type,       
                },
                SenderType = prevTransPackageDesc.PackageDesc.SenderType,
                Sender = new PackageSender
                {
                     Identifier = prevTransPackageDesc.PackageDesc.Recepient.Identifier,
                    Type = prevTransPackageDesc.PackageDesc.Recepient.Type,
                },
                CommonPackageExtrData = prevTransPackageDesc.PackageDesc.CommonPackageExtrData,
                TransStatus = TransactionState.NonState,
                FormatVersion = prevTransPackageDesc.PackageDesc.FormatVersion,
                ProgrammVersion = ProgrammVersion
            };
        }
        
        /// <summary>
        /// Создаёт информацию о пакете для новой транзакции
        /// </summary>
        /// <param name="buildInfo"></param>
        /// <typeparam name="TDocCircTypeEnum"></typeparam>
        /// <typeparam name="TTransEnum"></typeparam>
        /// <returns>Построенную информацию о пакете</returns>
        public IPackageDesc BuildPackageDescForNew<TDocCircTypeEnum, TTransEnum>(ITransBuildInfo buildInfo) where TDocCircTypeEnum : Enum
                                                                                                             where TTransEnum : Enum
        {
            // The filler is chosen by DepartmentName. The Fss filler builds the sender identifier
            // from the first value under the "rnsRegNum" key of InputSupportInfo, and throws when
            // InputSupportInfo is null or that key has no values.
            var docFiller = _docSourceDepFactory.GetInstance(buildInfo.DepartmentName);
            var packageExtrData = new Dictionary<string, List<string>>();
            // A null InputSupportInfo becomes an empty dictionary, so CommonPackageExtrData is
            // never null; otherwise the caller's own dictionary is used, not a copy.
            if (buildInfo.InputSupportInfo != null)
            {
                packageExtrData = buildInfo.InputSupportInfo;
            }
            // FormatVersion comes from BaseDataBuilder, which throws ArgumentOutOfRangeException
            // for any department other than Fss.
            return new PackageDesc
            {
                DocCircType = GetEnumInfoByCode<TDocCircTypeEnum>(buildInfo.DocflowType), 
                TransactionType = GetEnumInfoByCode<TTransEnum>(buildInfo.TransTypeForCreate),
                CommonPackageExtrData = packageExtrData,
                DocFlowId = buildInfo.DocFlowId,
                TransStatus = TransactionState.NonState,
                ProgrammVersion = ProgrammVersion,
                FormatVersion = BaseDataBuilder.GetFormatVerionByDep(buildInfo.DepartmentName),
                Recepient = docFiller.CreatePackageRecepient(buildInfo),
                Sender = docFiller.CreatePackageSender(buildInfo),
                SenderType = docFiller.CreatePackageSenderType(buildInfo),
            };
        }

        /// <summary>
        /// Возвращяет типовую информацию по переданному типу операции
        /// </summary>
        /// <param name="transactionType"></param>
        /// <typeparam name="TEnum"></typeparam>
        /// <returns></returns>
        private static ITypeOf GetEnumInfoByCode<TEnum>(int transactionType) where TEnum : Enum
        {
            // Pairs the numeric code with its text for TEnum; the int is not checked against the
            // enum first.
            return new TypeOf
            {
                TypeInCode = transactionType,
                Type = EnumSupport.GetCodeOfTypeStr<TEnum>(transactionType)
            };
        }
    }
}
