/*
 * Handles an incoming error notice by finding the earlier transaction it answers, linking the two
 * records to each other and then asking for the document flow status to be updated. DetectRelative
 * asks the detector twice: first from data carried inside the notice, then from stored
 * transactions that share its DocFlowId. The first answer that is not null wins. The link is
 * written in two places: as a child entry inside the parent's stored JSON MetaInfo, and as a
 * parent entry on the in-memory notice object. Any exception that escapes these steps is logged
 * and rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Helper.Static.Serialization;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransRelative;
using CommonModule.Interfaces.Config.Enum;
using MsgErrorHandler.Interfaces.Base;
using DbAbstr.Interfaces;
using Logger.Interfaces;
using MsgErrorHandler.Interfaces.Internal;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.TransInfo.TransRelative;

namespace MsgErrorHandler
{
    public class ComMsgErrorHandler : IMsgErrorHandler
    {
        private readonly IInternalRelativeTransDetector _internalRelativeTransDetector;
        private readonly ILogger<ComMsgErrorHandler> _logger;
        private readonly IDbOperation _dbOperation;
        private readonly IUpadeTransStatus _upadeTransStatus;

        public ComMsgErrorHandler(IInternalRelativeTransDetector internalRelativeTransDetector, ILogger<ComMsgErrorHandler> logger, IDbOperation dbOperation, IUpadeTransStatus upadeTransStatus)
        {
            _internalRelativeTransDetector = internalRelativeTransDetector;
            _logger = logger;
            _dbOperation = dbOperation;
            _upadeTransStatus = upadeTransStatus;
        }

        public void OperateWithInputMsg(ITransInfo inputErrorTransInfo)
        {
            _logger.LogTrace($"Начало обработки сообщения об ошибке для ДО с xmid  [{inputErrorTransInfo.PackageDesc.DocFlowId}] и msgId [{inputErrorTransInfo.InputContainerInfo.MsgId}]");
            try
            {
                // Null here means neither detection route produced a parent; the notice is still
                // processed below.
                var parentRelativeData = DetectRelative(inputErrorTransInfo);
                if (parentRelativeData == null)
                {
                    _logger.LogWarn($"Не найдено данных о транзакции для которой сообщение об ошибке может считаться дочерним. Данные о сообщении  xmid  [{inputErrorTransInfo.PackageDesc.DocFlowId}] и msgId [{inputErrorTransInfo.InputContainerInfo.MsgId}]");
                }

                // The flow status is set even when no parent was found; the two linking steps run only
                // when one was. The order is: update the stored parent
                // record, give the notice its parent link, then set the flow status. A failure in
                // the first step is logged inside it and does not stop the other two.
                if (parentRelativeData != null)
                {
                    UnpadeExistByAddRelative(inputErrorTransInfo, parentRelativeData);
                    AddParentToErrorTrans(inputErrorTransInfo, parentRelativeData);
                }
                _upadeTransStatus.UpdataTransStatus(inputErrorTransInfo.InputContainerInfo.DepartamentName, inputErrorTransInfo.PackageDesc.DocFlowId);
            }
            catch (Exception er)
            {
                // The exception is rethrown after logging, so the message-consuming caller still
                // sees the failure.
                _logger.LogError(er, $"Ошибка при обработке сообщения об ошибке!");
                throw;
            }
        }

        /// <summary>
        /// This only changes the in-memory notice object passed in; nothing is stored by this
        /// method.
        /// </summary>
        private void AddParentToErrorTrans(ITransInfo inputErrorTransInfo, ITransRelative parentRelativeData)
        {
            AddTransRelData(RelativeType.Parent, inputErrorTransInfo, parentRelativeData);
        }

        /// <summary>
        /// Builds a small TransRelative that describes the current notice and appends it as a child
        /// of the stored parent record found by the parent's MsgId. The record's MetaInfo JSON is
        /// read as a TransInfo, changed, and serialized back into the same property inside the
        /// callback. Exceptions are logged and swallowed here, so a failed parent update never
        /// stops the parent link or the status update.
        /// </summary>
        private void UnpadeExistByAddRelative(ITransInfo inputErrorTransInfo, ITransRelative transRetativeData)
        {
            try
            {
                var currentErrorRelative = new TransRelative
                {
                    MsgId = inputErrorTransInfo.InputContainerInfo.MsgId,
                    TransType = inputErrorTransInfo.PackageDesc.TransactionType,
                    DocCircType = inputErrorTransInfo.PackageDesc.DocCircType
                };

                _dbOperation.GetDocFlowTranOperator.TryFindAndOperateWith(transRetativeData.MsgId, (existedData) =>
                {
                    var deserializ = JsonSerializationHelper.JsonDeserialize<TransInfo>(existedData.MetaInfo);
                    AddTransRelData(RelativeType.Child, deserializ, currentErrorRelative);
                    existedData.MetaInfo = JsonSerializationHelper.JsonSerialize(deserializ, true);
                });
            }
            catch (Exception er)
            {
                _logger.LogError(er, $"Ошибка при обновлении информации о существующем ДО");
            }
        }

        /// <summary>
        /// Appends relativeData to either the parent list or the child list of the target, creating
        /// what is missing. Example: if TransRelativeInfo is null and relType is Child, the result
        /// is TransChildsData = [relativeData] and TransParentsData stays null. If a list already
        /// holds two entries, a new three-entry list replaces it. There is no duplicate check, so
        /// adding the same relative twice gives two entries.
        /// </summary>
        private void AddTransRelData(RelativeType relType, ITransInfo destenyTransRelData, ITransRelative relativeData)
        {
            var collectTransData = new List<ITransRelative> { relativeData };
            if (destenyTransRelData.TransRelativeInfo == null)
            {
                destenyTransRelData.TransRelativeInfo = new TransRelativeInfo();
                // A relType other than Child or Parent leaves the new TransRelativeInfo with both
                // lists unset.
                switch (relType)
                {
                    case RelativeType.Child:
                        destenyTransRelData.TransRelativeInfo.TransChildsData = collectTransData;
                        break;
                    case RelativeType.Parent:
                        destenyTransRelData.TransRelativeInfo.TransParentsData = collectTransData;
                        break;
                }
            }
            else
            {
                switch (relType)
                {
                    case RelativeType.Parent:
                        if (destenyTransRelData.TransRelativeInfo.TransParentsData == null)
                            destenyTransRelData.TransRelativeInfo.TransParentsData = collectTransData;
                        else
                        {
                            destenyTransRelData.TransRelativeInfo.TransParentsData = UpdateExistIEnum(destenyTransRelData.TransRelativeInfo.TransParentsData, relativeData);
                        }
                        break;
                    case RelativeType.Child:
                        if (destenyTransRelData.TransRelativeInfo.TransChildsData == null)
                            destenyTransRelData.TransRelativeInfo.TransChildsData = collectTransData;
                        else
                        {
                            destenyTransRelData.TransRelativeInfo.TransChildsData = UpdateExistIEnum(destenyTransRelData.TransRelativeInfo.TransChildsData, relativeData);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// ToList copies the existing sequence into a new List before the add, so the old sequence
        /// object is never modified; callers must assign the returned list back to the property.
        /// </summary>
        private IEnumerable<T> UpdateExistIEnum<T>(IEnumerable<T> existData, T dataToAdd)
        {
            var collect = existData.ToList();
            collect.Add(dataToAdd);
            return collect;
        }

        /// <summary>
        /// The content-based route is tried first and the attribute-based route only when it
        /// returns null. Each detector is expected to return null on failure rather than throw,
        /// although the attribute route can throw when no stored records exist.
        /// </summary>
        private ITransRelative DetectRelative(ITransInfo inputErrorTransInfo)
        {
            var ansOfInput = _internalRelativeTransDetector.TryGetByExistDataInInpTranInfo(inputErrorTransInfo);
            if (ansOfInput != null)
            {
                _logger.LogInfo($"Берем данные об ошибке из контейра описания ошибки");
                return ansOfInput;
            }

            var ansOfAttrib = _internalRelativeTransDetector.TryGetByAttributeOfTransType(inputErrorTransInfo);
            if (ansOfAttrib != null)
            {
                _logger.LogInfo($"Берем данные об ошибках родителя на основе атрибутов");
                return ansOfAttrib;
            }

            return null;
        }
    }
}
