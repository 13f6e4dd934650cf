/*
 * Shared base for department detectors that supplies the attribute-based parent search. It loads
 * every stored transaction with the notice's DocFlowId and takes the doc flow type of the first
 * one. It then asks ICalcOutTrans for the single outgoing transaction number of that flow type in
 * this department. The first stored transaction of that type becomes the parent, with its
 * TransType and DocCircType read from its JSON MetaInfo. Subclasses supply DepType and the
 * content-based search.
 */
using Logger.Interfaces;
using DbAbstr.Interfaces;
using System;
using CommonModule.Interfaces.MsgInterfaces.TransRelative;
using CommonModule.Interfaces.MsgInterfaces;
using Helper.Static.Serialization;
using MsgErrorHandler.Interfaces.Internal;
using CommonModule.Interfaces.CalcInfo.CalcOutTrans.Base;
using MessageBroker.Messages.Base;
using MsgErrorHandler.Interfaces;
using MessageBroker.Messages.Dto.TransInfo.TransRelative;
using System.Linq;
using Common.Interfaces.Enums;

namespace MsgErrorHandler.Dep
{
    public abstract class RelativeDetectorBase : IDepInternalRelativeTransDetector
    {
        readonly IDbOperation _dbOperation;
        readonly ILogger<RelativeDetectorBase> _logger;
        readonly ICalcOutTrans _calcOutTrans;

        public abstract ITransRelative TryGetByExistDataInInpTranInfo(ITransInfo errorTransInfo);
        public abstract DepartmentType DepType { get; }

        protected RelativeDetectorBase(IDbOperation dbOperation, ILoggerFactory loggerFactory, ICalcOutTrans calcOutTrans)
        {
            _dbOperation = dbOperation;
            _calcOutTrans = calcOutTrans;
            _logger = loggerFactory.CreateLogger<RelativeDetectorBase>();
        }

        public ITransRelative TryGetByAttributeOfTransType(ITransInfo errorTransInfo)
        {
            var relativeData = _dbOperation.GetDocFlowTranOperator.GetByParam(errorTransInfo.PackageDesc.DocFlowId);

            // This throw sits outside the try, so it propagates through DetectRelative to
            // OperateWithInputMsg instead of yielding null like the other failures.
            if (relativeData.Count == 0)
            {
                throw new Exception($"Не найдено данных о транзакции с xmid [{errorTransInfo.PackageDesc.DocFlowId}]");
            }

            try
            {
                _logger.LogTrace($"Для опредления типа ошибочной транзакции было найдено [{relativeData.Count}] записи о старых транзакциях");

                var firstTransData = relativeData.FirstOrDefault();

                if (firstTransData == null)
                {
                    throw new Exception($"Ошибка при получении данных о транзакции");
                }

                // Mixed flow types only produce a warning, and the first record's type is used.
                // Example: for stored types 5, 5 and 7, it warns and uses 5.
                var dftOfXmid = firstTransData.DocFlowType;
                var diffDft = relativeData.Any(q => q.DocFlowType != dftOfXmid);
                if (diffDft)
                {
                    _logger.LogWarn($"Не возможно точно определить тип документоооборота c xmid [{errorTransInfo.PackageDesc.DocFlowId}]");
                }

                var typeOfTrans = TypeOfEdo(dftOfXmid);
                
                // When several records have that type, list order decides which one is taken.
                var targetTransData = relativeData.FirstOrDefault(q => q.TransType == typeOfTrans);
                if (targetTransData == null)
                {
                    throw new Exception($"Не найдено данных о транзакции для вычисления родительской. Определенные данные [{typeOfTrans}]");
                }

                var deserializ = JsonSerializationHelper.JsonDeserialize<TransInfo>(targetTransData.MetaInfo);

                _logger.LogTrace("Данные о транзакции ошибки найдены по косвенным признакам msgid транзакции [" + targetTransData.MsgId + "]");

                return new TransRelative
                {
                    MsgId = targetTransData.MsgId,
                    TransType = deserializ.PackageDesc.TransactionType,
                    DocCircType = deserializ.PackageDesc.DocCircType
                };
            }
            catch (Exception er)
            {
                _logger.LogError(er, $"Ошибка при получени информации об ошибке по имеющимся данным из артибутов транзакций");
            }
            return null;
        }

        /// <summary>
        /// A negative count is rejected; the throw is caught by the caller's try, which then
        /// returns null. Zero and positive values are returned as they are.
        /// </summary>
        private int TypeOfEdo(int docFlowType)
        {
            int numbOfTrans = _calcOutTrans.GetOutTransNumber(DepType, docFlowType);
            if (numbOfTrans < 0)
            {
                throw new Exception($"В ДО [{docFlowType}] нет информации о выходных транзакциях либо их больше одной");
            }

            return numbOfTrans;
        }
    }
}
