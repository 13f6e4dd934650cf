/*
 * Finds the parent of an Fss error notice from the package content that the notice carries,
 * falling back on the inherited attribute-based search when that fails. It picks the package
 * document with type code 2, opens its unpacked content through the file provider, and
 * XML-deserializes it into an FssXmlPackageDescription. It then derives the circulation type and
 * transaction type from that package and looks up the stored transaction with the same DocFlowId
 * and both codes, taking its MsgId. Every failure path ends in null for the caller.
 */
using System;
using System.Linq;
using System.IO;
using FileProvider.Interfaces;
using CommonModule.Interfaces.CalcInfo.DataPreparator;
using FssXmlDecl;
using Helper.Static.Serialization;
using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.CalcDesc.Support.DataPreparer;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.MsgInterfaces.TransRelative;
using CommonModule.Interfaces.MsgInterfaces;
using DbAbstr.Interfaces;
using Logger.Interfaces;
using CommonModule.Interfaces.CalcInfo.CalcOutTrans.Base;
using MessageBroker.Messages.Dto.TransInfo.TransRelative;

namespace MsgErrorHandler.Dep.Fss
{
    public class FssInternalTransRelative : RelativeDetectorBase
    {
        readonly ILogger<FssInternalTransRelative> _logger;
        readonly IDbOperation _dbOperation;
        readonly IFileProvider _fileProvider;
        readonly IDataPreparer<FssXmlPackageDescription> _dataPreparer;

        /// <summary>
        /// Used as the routing key in InteRelTransDeteCommon and passed to ICalcOutTrans in the
        /// base class.
        /// </summary>
        public override DepartmentType DepType { get => DepartmentType.Fss; }

        public FssInternalTransRelative(IDbOperation dbOperation, ILoggerFactory loggerFactory, ICalcOutTrans calcOutTrans, IDataPreparer<FssXmlPackageDescription> dataPreparer, IFileProvider fileProvider)
            : base(dbOperation, loggerFactory, calcOutTrans)
        {
            _dbOperation = dbOperation;
            _dataPreparer = dataPreparer;
            _fileProvider = fileProvider;
            _logger = loggerFactory.CreateLogger<FssInternalTransRelative>();
        }

        /// <summary>
        /// Returns null for a missing package description, for missing documents, when no match is
        /// found, or when any exception occurs, including the one thrown when no stored transaction
        /// is found. The caller then moves on to the attribute route.
        /// </summary>
        public override ITransRelative TryGetByExistDataInInpTranInfo(ITransInfo errorTransInfo)
        {
            try
            {
                if (errorTransInfo.PackageDesc == null)
                {
                    _logger.LogWarn("Не найдено данных об описании транзакции для понимания!");
                    return null;
                }
                if (errorTransInfo.PackageDesc.PackageDocs == null)
                {
                    _logger.LogWarn("Не найдено данных о документах");
                    return null;
                }
                var result = FindeDataByInternalData(errorTransInfo);
                if (result == null)
                {
                    _logger.LogWarn("Не найдено данных о транзакции родители которые были описаны во входном пакете документов!");
                    return null;
                }
                _logger.LogTrace($"Найдены и заполнены данные об родителе ошибочной транзакции  [msgid={result.MsgId}] xmid [{errorTransInfo.PackageDesc.DocFlowId}]");

                return result;
            }
            catch (Exception er)
            {
                _logger.LogError(er, $"Ошибка при получени информации об ошибке по имеющимся данным из входного сообщения об ошибке");
            }
            return null;
        }

        private ITransRelative FindeDataByInternalData(ITransInfo errorTransInfo)
        {
            // Only the first document with type code 2 is used; any others are ignored.
            var unpacedPackDoc = errorTransInfo.PackageDesc.PackageDocs.FirstOrDefault(q => q.DocType.TypeInCode == 2);
            if (unpacedPackDoc == null)
            {
                // A warning is logged only when the count is not one. Example: with three
                // documents none of type 2 it logs [3]; with zero documents it logs [0]; a single
                // document returns null without a warning.
                int docCount = errorTransInfo.PackageDesc.PackageDocs.Count();
                if (docCount != 1) _logger.LogWarn($"Данных о документах в ошибочной транзакции больше чем один [{docCount}], при этом описание пакета не найдено");

                return null;
            }

            if (unpacedPackDoc.UnpactedSourceContent == null)
            {
                _logger.LogWarn($"Не найдено данных о распакованном пакете сохраненном в провайдере контента");

                return null;
            }

            TransRelative transRelative = null;
            // The stream is disposed once the two types are derived, before the database lookup
            // runs.
            using (Stream contStream = _fileProvider.GetDocStream(unpacedPackDoc.UnpactedSourceContent))
            {
                var deserObj = contStream.XmlDeserialize<FssXmlPackageDescription>();

                var docCircData = _dataPreparer.PrepareDocCircType<FssDocFlowType>(deserObj);

                transRelative = new TransRelative()
                {
                    DocCircType = docCircData,
                    TransType = TransAndDocSup.GetTypeOfTransInFss(_dataPreparer, deserObj, docCircData.TypeInCode)
                };
            }
            // All three keys must match a stored record; null means the package describes a
            // transaction that was never stored.
            var findeTrans = _dbOperation.GetDocFlowTranOperator.GetByParam(errorTransInfo.PackageDesc.DocFlowId, transRelative.DocCircType.TypeInCode, transRelative.TransType.TypeInCode);
            if (findeTrans == null)
            {
                throw new Exception($"Ожидались данные о транзакции, которые не были переданы");
            }

            // The MsgId is filled last, from the stored record rather than from the package.
            transRelative.MsgId = findeTrans.MsgId;

            return transRelative;
        }
    }
}
