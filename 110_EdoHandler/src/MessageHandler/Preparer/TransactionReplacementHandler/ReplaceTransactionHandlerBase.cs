/*
 * Removes a department's duplicate transactions, and the email records tied to them, when a
 * transaction is replaced. ReplaceAsync loads the current transaction by id. It then gathers
 * sibling transactions that share its common doc flow id, transaction code and doc flow, and
 * deletes each one through the repositories. Before deleting a sibling, it uses GetClearMid to
 * check whether the sibling's linked email is the same message as the incoming one. Subclasses fix
 * the generic types and supply SupportDepartmentType, which the factory uses as its lookup key and
 * the logs use to name the transactions table.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionReplacementHandler;
using EdoHandler.MessageHandler.Models;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.TransactionReplacementHandler
{
    /// <summary>
    ///  Базовый обработчик для замены транзакций
    /// </summary>
    internal abstract class ReplaceTransactionHandlerBase<TDocFlow, TTransInfo> : IReplaceTransactionHandlerDep, IReplaceTransactionHandler
        where TDocFlow : DocFlowBase
        where TTransInfo : TransInfoBase<TDocFlow>
    {
        /// <summary>
        /// Repositories for transactions, email records and email file records; ReplaceAsync only
        /// reads from them and calls Delete on them.
        /// </summary>
        private readonly ITransactionsRepo<TDocFlow, TTransInfo> _transactionsRepo;
        private readonly IEmailsRepo _emailsRepo;
        private readonly IEmailFilesRepo _emailFilesRepo;
        private readonly ILogger<ReplaceTransactionHandlerBase<TDocFlow, TTransInfo>> _logger;

        public ReplaceTransactionHandlerBase(ITransactionsRepo<TDocFlow, TTransInfo> transactionsRepo,
            IEmailsRepo emailsRepo,
            IEmailFilesRepo emailFilesRepo,
            ILogger<ReplaceTransactionHandlerBase<TDocFlow, TTransInfo>> logger)
        {
            _transactionsRepo = transactionsRepo;
            _emailsRepo = emailsRepo;
            _emailFilesRepo = emailFilesRepo;
            _logger = logger;
        }


        /// <summary>
        ///  Поддерживаемый департамент
        /// </summary>
        public abstract DepartmentType SupportDepartmentType { get; }

        /// <summary>
        ///  Заменить транзакцию
        /// </summary>
        /// <param name="handlerParams">Параметры обработки</param>
        /// <returns></returns>
        public async Task ReplaceAsync(ReplaceTransactionHandlerParams handlerParams)
        {
            // If no transaction has this id, the method does nothing; the found transaction's
            // DocFlowId keeps the sibling search inside the same doc flow.
            var currentTransaction = await _transactionsRepo.GetFirstWhereAsync(r => r.Id == handlerParams.TransactionId);

            // если транзакция нашлась
            if (currentTransaction != null)
            {
                // список транзакций для поиска дубликатов по DocFlowCommonId
                var list = await _transactionsRepo.FindAllByWhereAsync(r => r.DocFlowCommonId == handlerParams.DocFlowId && r.TransCode == handlerParams.TransactionCode
                                                                                                                    && r.Id != handlerParams.TransactionId
                                                                                                                    && r.DocFlowId == currentTransaction.DocFlowId);

                // если нашлись подходящие транзакции
                if (list != null && list.Any())
                {
                    _logger.LogInformation($"Нашли {list.Count} транзакций, похожих на id {handlerParams.TransactionId}");

                    // A candidate goes straight to deletion when its message id is empty, equals
                    // the incoming one, or points to no email record; if an email exists, its
                    // cleaned mid must match the incoming mid, otherwise continue keeps the
                    // candidate.
                    foreach (var transInfo in list)
                    {
                        // если у транзакции нашелся message_id И с таким message_id'ом нет транзакций 
                        if (!string.IsNullOrEmpty(transInfo.MessageId) && transInfo.MessageId != handlerParams.MessageId)
                        {
                            // проверяем наличие письма в слое emails
                            var email = await _emailsRepo.GetFirstWhereAsync(r => r.Id == transInfo.MessageId);
                            if (email != null)
                            {
                                // служебная подпила (чтобы точно быть до конца уверенным, что письма на самом деле отличаются)
                                if (GetClearMid(email.MId) == GetClearMid(handlerParams.Mid))
                                {
                                    _logger.LogInformation($"Удаляем запись из emails по id {email.Id} от транзакции с id {transInfo.Id}");

                                    // The email and its file record are deleted only when the
                                    // cleaned mids match, e.g. "<abc.x@host>" and "abc@other" both
                                    // reduce to "abc".
                                    _emailsRepo.Delete(email);

                                    // проверяем наличие файлов 
                                    var emailFile = await _emailFilesRepo.GetFirstWhereAsync(r => r.EmailId == email.Id);
                                    // Only the first file record with this email id is looked up
                                    // and deleted.
                                    if (emailFile != null)
                                    {
                                        _logger.LogInformation($"Удаляем запись из emails_files по email_id {emailFile.EmailId} от транзакции с id {transInfo.Id}");
                                        _emailFilesRepo.Delete(emailFile);
                                    }
                                }
                                else
                                {
                                    // Different cleaned mids mean a different message, so neither
                                    // the email nor the transaction is deleted.
                                    continue;
                                }
                            }
                        }


                        // удаляем транзакцию
                        _logger.LogInformation($"Удаляем запись из {SupportDepartmentType.Name}_transactions по id {transInfo.Id}");
                        _transactionsRepo.Delete(transInfo);


                        // если транзакция - ответ
                        if (transInfo.AnswerId != null)
                        {
                            // удаляем транзакцию, на которую отвечали
                            var answerTransInfo = await _transactionsRepo.GetFirstWhereAsync(r => r.Id == transInfo.AnswerId);

                            // For an answer transaction, the transaction it replied to is also
                            // deleted if it still exists; only that one level is followed, not a
                            // chain of answers.
                            if (answerTransInfo != null)
                            {
                                _logger.LogInformation($"Удаляем запись из {SupportDepartmentType.Name}_transactions по id {answerTransInfo.Id}");
                                _transactionsRepo.Delete(answerTransInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  Взять mid без всего лишнего/пренадлежащего другим серверам
        /// </summary>
        /// <param name="mid">mid</param>
        /// <returns>очищеная строка mid</returns>
        private string GetClearMid(string mid)
        {
            // Cuts the mid at the first '@' or at an earlier '.', then strips angle brackets; e.g.
            // for "<abc.def@host>", '@' is at 8 and '.' at 4, so Substring(0, 4) gives "<abc" and
            // then "abc".
            int endIndex = mid.Length;

            if (mid.Contains("@"))
            {
                endIndex = mid.IndexOf("@");
            }

            // A '.' shortens the result only when it comes before the '@', so dots in the host
            // part are ignored.
            if (mid.Contains(".") && mid.IndexOf(".") < endIndex)
            {
                endIndex = mid.IndexOf(".");
            }

            // Brackets are removed after cutting, so a leading '<' still counts toward the index
            // positions found above.
            return mid.Substring(0, endIndex).Replace("<", string.Empty).Replace(">", string.Empty);
        }
    }
}
