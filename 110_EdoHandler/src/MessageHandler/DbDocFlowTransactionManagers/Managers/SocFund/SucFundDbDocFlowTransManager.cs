/*
 * Extends the transaction manager for the social fund's EFS-1 reports. After a transaction is
 * saved, it finds the parent social-fund flow for the package. For a report transaction it
 * rebuilds the flow's child rows from the MK description and adds one summary message to the
 * transaction. For a processing result that contains a consideration result on an OK flow, it
 * marks the RNS as registered for the box. The document-flow state is forced to Error or
 * PackageRejected for refusal, error or non-delivery notices. The constructor requires social-fund
 * direction info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Common.Interfaces.Enums;
using Common.Interfaces.MkDictionary;
using Common.Interfaces.Models.Common;

using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.Entities.MainDb.Pfr;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Pfr;

using EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Abstract;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using EdoHandler.Regulations.Models.DirectionsInfo;

using Microsoft.Extensions.Logging;

using MK.Interface.Models.Impl;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;

using Newtonsoft.Json;

using OnlineMK.Models.Out.Dict;

using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Departments.PFR.DocFlow.ReportEfs;

using DocumentType = ZalneTro.Abstractions.Abstract.DocumentType;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers.SocFund
{
    internal class SucFundDbDocFlowTransManager : DbDocFlowTransactionManagerBase<SucFundDbDocFlowTransManager>
    {
        private readonly IDocFlowsRepo<SocFundDocFlow> _docFlowRepo;
        private readonly IChildrenRepo<SocFundChildren> _childrenRepo;
        /// <summary>
        /// Maps a report KND code to the function that turns its correction-type code into a label.
        /// KNDs not listed get no label.
        /// </summary>
        private readonly IDictionary<string, Func<string, string>> _actionMap;
        private readonly IPensionEtkRepo _pensionEtkRepo;
        private readonly SocFundDirectionInfo _socFundDirectionInfo;
        private readonly IMkDictionaryEx _mkDictionaryEx;

        public SucFundDbDocFlowTransManager(
            IContainer workedContainer,
            IMkResultAdapter mkResult,
            DirectionInfo directionInfo,
            IDbTransInfoGeneratorFactory dbTransInfoGeneratorFactory,
            IDbTransactionAdapterFactory dbTransactionAdapterFactory,
            IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory,
            IDbDocFlowAdapterDataGenerator dbDocFlowAdapterDataGenerator,
            ILogger<SucFundDbDocFlowTransManager> logger,
            IDocFlowsRepo<SocFundDocFlow> docFlowRepo,
            IChildrenRepo<SocFundChildren> childrenRepo,
            IPensionEtkRepo pensionEtkRepo,
            IMkDictionaryEx mkDictionaryEx
        ) : base(workedContainer, mkResult, directionInfo, dbTransInfoGeneratorFactory, dbTransactionAdapterFactory,
            dbDocFlowsAdapterFactory, dbDocFlowAdapterDataGenerator, logger)
        {
            _docFlowRepo = docFlowRepo;
            _childrenRepo = childrenRepo;
            _pensionEtkRepo = pensionEtkRepo;
            _mkDictionaryEx = mkDictionaryEx;
            // The concrete direction must be social-fund info, because its RNS is needed later;
            // any other type fails construction immediately.
            _socFundDirectionInfo = directionInfo.ConcreteDirection as SocFundDirectionInfo;
            if (_socFundDirectionInfo == null)
            {
                throw new Exception("Не удалось получить объект НО Соцфонда!");
            }
            _actionMap = new Dictionary<string, Func<string, string>>
            {
                ["EFS_SZV-STAG"] = SzvStagDescription,
                ["EFS_SZP"] = SzpDescription,
                ["EFS_4FSS"] = Fss4Description
            };
        }

        protected override async Task PostProcessTransactionAsync(TransInfo transInfo, long transactionId)
        {
            // A missing MK result is rejected before any database access, since the report branch
            // needs its dictionary.
            if (MkResult == null)
            {
                throw new Exception("Ошибка. Не переданы данные для документа в менеджер ФСС для постобработки!");
            }
            // The parent flow is matched on both the package's flow id and the code of its flow
            // type.
            var docFlow = await _docFlowRepo
                .GetFirstWhereAsync(r =>
                    r.DocFlowId == WorkContainer.Package.DocFlowId &&
                    r.DocFlowType == WorkContainer.Package.DocFlowType.GetCode());
            if (docFlow == null)
            {
                throw new Exception($"Не найден родительский документооборот для транзакции {WorkContainer.Package.TransactionType}");
            }
            // Children and the summary message are written first, and registration is updated
            // afterwards. A failure in the first step throws and skips the second.
            await PostProcessByDocFlow(docFlow, transInfo, transactionId);
            await PostProcessPositiveResult(docFlow);
        }

        private async Task PostProcessPositiveResult(SocFundDocFlow docFlow)
        {
            // Only processing-result transactions can change registration; every other transaction
            // type returns with no effect.
            if (WorkContainer.Package.TransactionType != ZalneTro.Departments.PFR.DocFlow.ReportEfs.TransactionType.ProcessingResult)
            {
                return;
            }
            try
            {
                // Registration needs both a consideration-result document in this transaction and
                // an OK state on the loaded parent flow.
                if (DocumentTypes.Any(q => q == ZalneTro.Departments.PFR.DocFlow.ReportEfs.DocumentType.ConsiderationResult) &&
                    docFlow.DocFlowState == DocFlowState.OK)
                {
                    var rns = _socFundDirectionInfo.Rns;
                    var pension = await _pensionEtkRepo.GetFirstWhereAsync(q =>
                        q.BoxName == docFlow.BoxName && q.RegNo == rns);

                    // An existing unregistered row is updated to 1. A missing row is inserted as
                    // registered. A row already marked with any non-zero value is left untouched.
                    if (pension != null && pension.Registered == 0)
                    {
                        pension.Registered = 1;
                        await _pensionEtkRepo.UpdateAsync(pension);
                        return;
                    }

                    if (pension == null)
                    {
                        await _pensionEtkRepo.InsertAsync(new PensionEtk
                        {
                            BoxName = docFlow.BoxName,
                            Registered = 1,
                            RegNo = rns,
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // Any registration error is logged and swallowed, so the transaction itself still
                // succeeds.
                Logger.LogError($"Не удалось сменить Статус РНС на зарегистрирован из-за ошибки. Выйдем без ошибки: {e}");
            }
        }

        protected async Task PostProcessByDocFlow(SocFundDocFlow docFlow, TransInfo transInfo, long transactionId)
        {
            // Transaction types other than the report itself are only logged and skipped, without
            // an error.
            if (WorkContainer.Package.TransactionType != ZalneTro.Departments.PFR.DocFlow.ReportEfs.TransactionType.ReportEfs)
            {
                Logger.LogInformation(
                    $"На обработку пришел контейнер с транзакцией {WorkContainer.Package.TransactionType}, пока что игнорируем!");
                return;
            }

            // The MK main-document dictionary must hold a JSON array of report descriptions under
            // the EFS description key. A missing or empty value throws.
            var efsDescription =
                MkResult?.MainDocumentDictionary?.FirstOrDefaultTx(MkFlagsConst.EfsReportDescription);
            if (string.IsNullOrEmpty(efsDescription))
            {
                Logger.LogError($"Для ЕФС МК не вернул значение по ключу {MkFlagsConst.EfsReportDescription}. Выходим.");

                throw new Exception("Не удалось получить информацию от МК по отчету ЕФС-1");
            }

            // A JSON null or an empty array also throws. As a result, the children list below
            // always has at least one entry, and the summary always starts with the heading.
            var efsInfos = JsonConvert.DeserializeObject<List<EfsReportDescription>>(efsDescription);

            if (efsInfos == null || !efsInfos.Any())
            {
                Logger.LogError($"Не удалось десериализовать значение по ключу {MkFlagsConst.EfsReportDescription}. Выходим. Его значение: {efsDescription}");
                throw new Exception("Не удалось обработать информацию от МК по отчету ЕФС-1");
            }
            var idDocFlow = docFlow.Id;
            // Existing children of this flow are removed before new ones are inserted, so
            // rerunning a report replaces the children rather than duplicating them.
            var oldChildren = await _childrenRepo.FindAllByWhereAsync(q => q.DocFlowId == idDocFlow);

            if (oldChildren.Any())
            {
                _childrenRepo.DeleteRange(oldChildren);
            }

            // One child is built per description. Empty strings are stored as null, and the type
            // label is derived from the KND and the correction type.
            var children = efsInfos.ConvertAll(info =>
            {
                var child = new SocFundChildren
                {
                    DocFlowId = idDocFlow,
                    Knd = info.Knd,
                    ReportRange = ValueOrNull(info.Period),
                    ReportYear  = ValueOrNull(info.Year),
                    Type = ValueOrNull(info.CorrectionType),
                    Section = ValueOrNull(info.Section),
                    Subsection = ValueOrNull(info.SubSection),
                    TypeDescription = GetTypeDescription(info.CorrectionType, info.Knd),
                };
                // The name prefix uses the subsection when present, otherwise the section,
                // otherwise nothing. With no prefix, Name starts as null and ends up as just the
                // short name.
                if (!string.IsNullOrEmpty(info.SubSection))
                {
                    child.Name = $"Подраздел {info.SubSection} — ";
                }
                else if (!string.IsNullOrEmpty(info.Section))
                {
                    child.Name = $"Раздел {info.Section} — ";
                }
                child.Name += info.ShortName;
                return child;
            });

            // Sorting happens before the rows are inserted and the message is built, so both
            // follow the ChildComp order.
            children.Sort(new ChildComp());

            var messages = new List<MessageInfo>();
            var message = new MessageInfo
            {
                Date = DateTime.Now,
                State = DocFlowState.OK,
            };
            var childCount = children.Count();
            message.Message = childCount > 0 ? "<b>Раздел ЕФС-1</b>\n" : string.Empty;
            // Each child adds one line: its name, then the period, then the year, then the type
            // label. Each piece is skipped when it is empty.
            foreach (var (child, i) in children.Select((value, i) => (value, i)))
            {
                message.Message += $"{child.Name}";
                var hasRange = !string.IsNullOrEmpty(child.ReportRange);
                if (hasRange)
                {
                    try
                    {
                        // The period code is resolved to a readable name through the MK dictionary
                        // for the department and KND. Any lookup failure falls back to printing
                        // the raw code after a "period" word.
                        message.Message += $", за {_mkDictionaryEx.GetValue(WorkContainer.Department, child.ReportRange, child.Knd)}";
                    }
                    catch (Exception)
                    {
                        message.Message += $", за период {child.ReportRange}";
                    }

                }

                // With a period present, the year is appended after a space. Otherwise it gets its
                // own ", за" prefix. For example, period "3" with year "Y" gives ", за <name of 3>
                // Y".
                if (!string.IsNullOrEmpty(child.ReportYear))
                {
                    if (hasRange)
                    {
                        message.Message += $" {child.ReportYear}";
                    }
                    else
                    {
                        message.Message += $", за {child.ReportYear}";
                    }
                }

                if (!string.IsNullOrEmpty(child.TypeDescription))
                {
                    message.Message += $", {child.TypeDescription}";
                }

                // A newline separates the lines, with none after the last.
                if (i != (childCount - 1))
                {
                    message.Message += "\n";
                }

                // Each child is inserted inside the loop, one awaited call per row.
                await _childrenRepo.InsertAsync(child);
            }

            // All children go into a single OK message, stamped with local time and appended to
            // the transaction.
            messages.Add(message);
            await DbTransactionAdapter
                .AppendTransMessage(transactionId, messages);
        }

        /// <summary>
        /// Turns both null and empty strings into null, so child columns are never stored as empty
        /// strings.
        /// </summary>
        private static string ValueOrNull(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return value;
        }


        /// <summary>
        /// Returns null for any KND without an entry in the action map. Otherwise the mapped
        /// function decides the label from the raw type string.
        /// </summary>
        private string GetTypeDescription(string type, string knd)
        {
            if (!_actionMap.ContainsKey(knd))
            {
                return null;
            }
            return _actionMap[knd].Invoke(type);
        }

        /// <summary>
        /// Only codes 1 to 4 have labels. Non-numeric text and any other number give null.
        /// </summary>
        private string SzvStagDescription(string value)
        {
            if (Int32.TryParse(value, out var intValue))
            {
                return intValue switch
                {
                    1 => "Исходная",
                    2 => "Назначение пенсии",
                    3 => "Корректирующая",
                    4 => "Отменяющая",
                    _ => null,
                };
            }

            return null;
        }

        /// <summary>
        /// Codes 1 to 3 have labels. Here code 2 is the corrective variant, which SZV-STAG assigns
        /// to code 3.
        /// </summary>
        private string SzpDescription(string value)
        {
            if (Int32.TryParse(value, out var intValue))
            {
                return intValue switch
                {
                    1 => "Исходная",
                    2 => "Корректирующая",
                    3 => "Отменяющая",
                    _ => null,
                };
            }

            return null;
        }

        /// <summary>
        /// Any positive number n gives a correction label carrying n, so "3" yields label number 3.
        /// Zero, negatives and non-numeric text give null.
        /// </summary>
        private string Fss4Description(string value)
        {
            if (Int32.TryParse(value, out var intValue))
            {
                if (intValue <= 0)
                {
                    return null;
                }
                return $"Корректировка {intValue}";
            }
            return null;
        }


        protected override async Task<DocFlowStateEx> GetDocFlowState(DocumentType mainDocumentType, long transactionId)
        {
            // Document types are checked before the transaction type, so a refusal or errors
            // notification inside a non-delivery transaction still yields Error.
            if (DocumentTypes.Any(q => q == ZalneTro.Departments.PFR.DocFlow.ReportEfs.DocumentType.RefusalNotification
                                       || q == ZalneTro.Departments.PFR.DocFlow.ReportEfs.DocumentType.ErrorsNotification))
            {
                // The single-argument constructor gives the flow and the transaction the same
                // Error state.
                return new DocFlowStateEx(DocFlowState.Error);
            }

            if (WorkContainer.Package.TransactionType == ZalneTro.Departments.PFR.DocFlow.ReportEfs.TransactionType.NonDeliveryNotice)
            {
                // A non-delivery notice sets both the flow and transaction states to
                // PackageRejected.
                return new DocFlowStateEx(DocFlowState.PackageRejected);
            }
            // All other cases use the inherited state logic.
            return await base.GetDocFlowState(mainDocumentType, transactionId);
        }

    }
}
