/*
 * Assembles the transactions of one document flow into display models. LoadAllTransaction loads
 * the flow and its transaction rows and orders them with the department's order. It drops rows
 * whose view info is hidden from the user, pairs each row that has an AnswerId with its answer,
 * and maps each entry to a TransactionShortInfo. State comes from the parsed progress string and
 * documents from the JSON in TransCommonInfo. A matching error-message flow's transactions are
 * appended when IsShowErrorMessage allows it. Subclasses supply the error flow type and department
 * and may change how rows are queried, disabled or given a state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using CommonHandler.Interface.Exception;
using Common.Interfaces.Enums;
using Common.Interfaces.Exceptions;
using Common.Interfaces.Models.DocFlowTrans;
using Common.ProgressEdo;
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using EdoHandler.Regulations.Enums.Extensions;
using EdoHandler.Regulations.Interfaces;
using EdoHandler.Regulations.Models.Common;
using Helper.Static.Common.Serialization;
using Microsoft.Extensions.Logging;
using Services.Shared.Interfaces;
using Services.Shared.Models;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments;

namespace Services.Shared
{
	public abstract class TransactionCollectorBase<TDocFlow, TTransInfo> : ITransactionCollector<TDocFlow>
		where TDocFlow : DocFlowBase
		where TTransInfo : TransInfoBase<TDocFlow>
	{
		private readonly IDocFlowsRepo<TDocFlow>                                 _docFlowsRepo;
		private readonly ILogger<TransactionCollectorBase<TDocFlow, TTransInfo>> _logger;
		private readonly IMessagePreparer                                        _messagePreparer;
		/// <summary>
		/// Protected so that subclasses, including overrides of GetTransactions, can query the
		/// transaction table directly.
		/// </summary>
		protected readonly ITransactionsRepo<TDocFlow, TTransInfo> TransactionsRepo;

		private readonly ITransactionOrderFactory _transactionOrderFactory;
		private readonly IProgressFactory         _progressFactory;

		protected TransactionCollectorBase(ILogger<TransactionCollectorBase<TDocFlow, TTransInfo>> logger,
		                                   IMessagePreparer                                        messagePreparer,
		                                   IDocFlowsRepo<TDocFlow>                                 docFlowsRepo,
		                                   ITransactionsRepo<TDocFlow, TTransInfo>                 transactionsRepo,
		                                   ITransactionOrderFactory                                transactionOrderFactory,
		                                   IProgressFactory                                        progressFactory)
		{
			_logger                   = logger;
			_messagePreparer          = messagePreparer;
			_docFlowsRepo             = docFlowsRepo;
			TransactionsRepo          = transactionsRepo;
			_transactionOrderFactory  = transactionOrderFactory;
			_progressFactory          = progressFactory;
		}


		/// <summary>
		/// Flow type of the companion error-message flow; GetErrorMessageTransCommonInfo compares
		/// its GetCode() value with the stored DocFlowType.
		/// </summary>
		protected abstract DocFlowType ErrorDocFlowType { get; }

		/// <summary>
		/// Selects both the transaction order and the transaction view descriptions used for every
		/// mapping in this class.
		/// </summary>
		protected abstract ZalneTro.Departments.DepartmentType DepartmentType { get; }

		/// <summary>
		/// Hook whose result becomes TransactionShortInfo.Disabled; the base never disables a
		/// transaction.
		/// </summary>
		protected virtual bool IsDisabledTransaction(TransactionType transaction)
		{
			return false;
		}


		/// <summary>
		/// Runs synchronously and returns the rows in whatever order the store yields;
		/// ParseToResObject reorders them afterwards.
		/// </summary>
		protected virtual List<TTransInfo> GetTransactions(long docFlowId)
		{
			return TransactionsRepo.DbSet.Where(q => q.DocFlowId == docFlowId).ToList();
		}

		public async Task<TransCommonInfo> LoadAllTransaction(long docFlowId)
		{
			_logger.LogTrace($"Подготавливаем транзакции для ДО с id [{docFlowId}]");
			var dbDocFlowInfo = await _docFlowsRepo.GetFirstOrDefaultById(docFlowId);
			if (dbDocFlowInfo == null)
			{
				throw new DocFlowNotFoundException(docFlowId);
			}

			// With no rows the result is an empty TransCommonInfo, but an error-message flow may
			// still be merged into it below.
			var transactions = GetTransactions(docFlowId);
			var resObject = transactions.Any()
				? ParseToResObject(dbDocFlowInfo, transactions)
				: new TransCommonInfo();

			var anErrorMessage = GetErrorMessageTransCommonInfo(dbDocFlowInfo);
			if (anErrorMessage == null)
			{
				return resObject;
			}

			// The error flow's entries go after the main flow's entries, and its count is added to
			// the main count rather than recomputed.
			resObject.TransactionCommonInfo.AddRange(anErrorMessage.TransactionCommonInfo);
			resObject.TransactionCount += anErrorMessage.TransactionCount;
			return resObject;
		}

		public async Task<TransactionShortInfo> LoadOneTransaction(long docFlowId, long transactionId)
		{
			_logger.LogTrace($"Подготавливаем транзакцию для ДО с id [{docFlowId}] и id транзакции [{transactionId}]!");

			var dbDocFlowInfo = await _docFlowsRepo.GetFirstOrDefaultById(docFlowId);
			if (dbDocFlowInfo == null)
			{
				throw new DocFlowNotFoundException(docFlowId);
			}

			// The filter also checks DocFlowId, so a transaction id that belongs to another flow
			// is reported as not found.
			var transactionInfo = await TransactionsRepo.GetFirstWhereAsync(q => q.Id == transactionId && q.DocFlowId == docFlowId);
			if (transactionInfo == null)
			{
				throw new TransactionNotFoundException(docFlowId, transactionId);
			}

			var progressInfo = _progressFactory.CreateProgress(dbDocFlowInfo.Progress);
			// Unlike the list path, a single transaction is returned even when its view info is
			// marked IsHideForUser.
			var transViewInfo = DepartmentType.PrepareTransViewInfo(dbDocFlowInfo.DocFlowType, transactionInfo.TransCode);
			var transState    = progressInfo.TransStates.FirstOrDefault(q => q.TransCode == transactionInfo.TransCode);
			var transDesc = new TransDesc<TDocFlow, TTransInfo>
			                {
				                TransInfo     = transactionInfo,
				                TransViewInfo = transViewInfo,
				                TransProgress = transState,
			                };

			if (transactionInfo.AnswerId == null)
			{
				return ParseTransInfo(transDesc);
			}

			_logger.LogTrace($"Для транзакции с id [{transactionInfo.Id}] пытаемся вытащить ответ [{transactionInfo.AnswerId}]");
			var answerTransInfo = await TransactionsRepo
				.GetFirstWhereAsync(q => q.Id == transactionInfo.AnswerId && q.DocFlowId == docFlowId);
			if (answerTransInfo == null)
			{
				throw new TransactionNotFoundException($"Не удалось найти транзакцию ответ с id [{transactionInfo.AnswerId}] для ДО с id [{docFlowId}] и транзакции с id [{transactionId}]");
			}

			var answerTransDesc = new TransDesc<TDocFlow, TTransInfo>
			                      {
				                      TransInfo     = answerTransInfo,
				                      TransViewInfo = DepartmentType.PrepareTransViewInfo(dbDocFlowInfo.DocFlowType, answerTransInfo.TransCode),
				                      TransProgress = progressInfo.TransStates.FirstOrDefault(q => q.TransCode == answerTransInfo.TransCode)
			                      };

			return ParseTransInfo(transDesc, answerTransDesc);
		}

		/// <summary>
		/// Looks for a flow with the same DocFlowId and BoxName and the error flow type. It returns
		/// null when there is no such flow, when it should not be shown, or when it has no
		/// transactions. Two or more matches throw.
		/// </summary>
		private TransCommonInfo GetErrorMessageTransCommonInfo(TDocFlow dbDocFlowInfo)
		{
			var errorMessageDocFlow = _docFlowsRepo.DbSet.Where(q =>
				q.DocFlowId == dbDocFlowInfo.DocFlowId
				&& q.DocFlowType == ErrorDocFlowType.GetCode()
				&& q.BoxName == dbDocFlowInfo.BoxName
			);

			var count = errorMessageDocFlow.Count();

			if (count > 1)
			{
				throw new Exception("Найдены дубликаты ErrorMessage документооборота с DocFlowId: " + dbDocFlowInfo.DocFlowId);
			}

			if (count == 1 && IsShowErrorMessage(dbDocFlowInfo.Progress, dbDocFlowInfo.DocFlowType))
			{
				// Transactions of the error flow are linked by that flow's own Id, not by the
				// shared DocFlowId.
				var transactions = TransactionsRepo.DbSet
					.Where(q => q.DocFlowId == errorMessageDocFlow.Single().Id).ToList();
				if (transactions.Any())
				{
					// The error flow is parsed with its own DocFlowType and Progress, so its order
					// and view infos come from the error type.
					return ParseToResObject(errorMessageDocFlow.Single(), transactions);
				}
			}

			return null;
		}

		/// <summary>
		/// True only if at least one progress state of a transaction visible to the user has a
		/// state other than NoActual. For example, states A=NoActual and B=another state, with B
		/// hidden, give false. If B were visible, the result would be true.
		/// </summary>
		private bool IsShowErrorMessage(string progress, int docFlowType)
		{
			var progressInfo      = _progressFactory.CreateProgress(progress);
			var availableTransVis = DepartmentType.PrepareTransViewInfo(docFlowType)
			                                      .Where(q => !q.IsHideForUser);
			return progressInfo.TransStates
			                   .Join(availableTransVis,
			                         q => q.TransCode,
			                         p => p.TransCode,
			                         (q, _) => new
			                                   {
				                                   q.TransactionState
			                                   })
			                   .Any(q => q.TransactionState != DocFlowState.NoActual);
		}

		private TransCommonInfo ParseToResObject(TDocFlow dbDocFlowInfo, List<TTransInfo> transactions)
		{
			var result = new TransCommonInfo();

			// The loop consumes this ordered collection. It removes each handled row together with
			// any answer it pairs, so the loop ends once the collection is empty.
			var transactionOrder = _transactionOrderFactory.GetTransactionOrder(DepartmentType)
			                                               .Order(dbDocFlowInfo.DocFlowType, transactions);

			var transVisInfo  = DepartmentType.PrepareTransViewInfo(dbDocFlowInfo.DocFlowType);
			var progressTrans = _progressFactory.CreateProgress(dbDocFlowInfo.Progress);
			while (transactionOrder.Any())
			{
				var transDbInfo = transactionOrder.First();
				var transVi = transVisInfo
				              .FirstOrDefault(q => q.TransCode == transDbInfo.TransCode);
				var progressState = progressTrans.TransStates
				                                 .FirstOrDefault(q => q.TransCode == transDbInfo.TransCode);

				// Every ordered row must have a view description for its TransCode; otherwise the
				// whole listing fails.
				if (transVi is null)
				{
					throw new WebModuleSystemException($"Не удалось найти внутреннее описание транзакции с кодом [{transDbInfo.TransCode}]");
				}

				if (transVi.IsHideForUser)
				{
					// Hidden rows are skipped without producing an entry, and the count at the end
					// reflects only the entries that were added.
					transactionOrder.Remove(transDbInfo);
					continue;
				}

				var tansDesc = new TransDesc<TDocFlow, TTransInfo>
				               {
					               TransInfo     = transDbInfo,
					               TransViewInfo = transVi,
					               TransProgress = progressState
				               };


				if (transDbInfo.AnswerId == null)
				{
					result.TransactionCommonInfo.Add(ParseTransInfo(tansDesc));
				}
				else
				{
					// The answer is looked up only among rows still in the order. If the answer
					// came earlier in the order, it was already listed on its own and removed, so
					// this lookup finds nothing and throws.
					var answerTransDbInfo = transactionOrder
					                       .FirstOrDefault(q => q.Id == transDbInfo.AnswerId);
					if (answerTransDbInfo is null)
					{
						throw new WebModuleSystemException($"У ДО с id [{dbDocFlowInfo.DocFlowType}] у транзакции с id [{transDbInfo.Id}] " +
						                                   $"указана транзакция ответ, которой нет в БД [{transDbInfo.AnswerId}]!");
					}

					var answerTransDesc = new TransDesc<TDocFlow, TTransInfo>
					                      {
						                      TransInfo     = answerTransDbInfo,
						                      TransViewInfo = transVisInfo.FirstOrDefault(q => q.TransCode == answerTransDbInfo.TransCode),
						                      TransProgress = progressTrans.TransStates.FirstOrDefault(q => q.TransCode == answerTransDbInfo.TransCode)
					                      };

					result.TransactionCommonInfo.Add(ParseTransInfo(tansDesc, answerTransDesc));

					// Removing the paired answer keeps it from also appearing as a separate
					// top-level entry.
					transactionOrder.Remove(answerTransDbInfo);
				}

				transactionOrder.Remove(transDbInfo);
			}

			// Each pair of request and answer counts as one entry.
			result.TransactionCount = result.TransactionCommonInfo.Count;
			return result;
		}

		/// <summary>
		/// Builds one entry: date (default when null), id, prepared message, disabled flag, state,
		/// direction (IsOut inverted) and documents parsed from the JSON.
		/// </summary>
		private TransactionShortInfo ParseTransInfo(TransDesc<TDocFlow, TTransInfo> transDesc)
		{
			var result = new TransactionShortInfo
			             {
				             AnswerTransaction = null,
				             Date              = transDesc.TransInfo.Date.GetValueOrDefault(),
				             Id                = transDesc.TransInfo.Id,
				             Message           = _messagePreparer.PrepareMessageInfo(transDesc.TransInfo.MessageInfo),
				             Disabled = IsDisabledTransaction(transDesc.TransViewInfo.Transaction)
			             };

			AddTransactionState(result, transDesc);

			if (transDesc.TransViewInfo != null)
			{
				result.IsIncoming = !transDesc.TransViewInfo.IsOut;
			}

			AppendByDoc(result, transDesc.TransInfo.TransCommonInfo, transDesc.TransViewInfo);
			return result;
		}

		/// <summary>
		/// The base sets State only when a progress entry exists for the transaction's code;
		/// otherwise State keeps its default.
		/// </summary>
		protected virtual void AddTransactionState(TransactionShortInfo result, TransDesc<TDocFlow, TTransInfo> transDesc)
		{
			if (transDesc.TransProgress != null)
			{
				result.State = transDesc.TransProgress.TransactionState;
			}
		}

		/// <summary>
		/// The request's entry carries the answer as a nested AnswerTransaction, and the answer has
		/// no answer of its own.
		/// </summary>
		private TransactionShortInfo ParseTransInfo(TransDesc<TDocFlow, TTransInfo> transDesc, TransDesc<TDocFlow, TTransInfo> answerTransDesc)
		{
			var caseResult = ParseTransInfo(transDesc);

			caseResult.AnswerTransaction = ParseTransInfo(answerTransDesc);

			return caseResult;
		}

		/// <summary>
		/// Without TransactionInfo in the JSON, no document data is set. Attachments are set only
		/// when the list of sub-documents is non-empty.
		/// </summary>
		private void AppendByDoc(TransactionShortInfo resObject, string transCommonInfo, TransViewInfo viewInfo)
		{
			var trans = JsonSerializerHelper.JsonDeserialize<DocFlowTransInfo>(transCommonInfo);
			if (trans.TransactionInfo == null)
			{
				return;
			}

			// The third argument is null when SubDocumentInfos is null and false when it is empty.
			// MapDoc uses whether it has a value to pick the main document's name.
			resObject.MainDocument = MapDoc(trans.TransactionInfo.MainDocumentInfo, viewInfo.DisplayName,
				trans.TransactionInfo.SubDocumentInfos?.Any());

			if (trans.TransactionInfo.SubDocumentInfos == null)
			{
				return;
			}

			if (!trans.TransactionInfo.SubDocumentInfos.Any())
			{
				return;
			}

			resObject.AttachmentDocument = trans.TransactionInfo.SubDocumentInfos
			                                    .Select(q => MapDoc(q, viewInfo.DisplayName, null, true))
			                                    .ToList();
		}

		/// <summary>
		/// Returns null for a missing document. SignInfo stays null unless there is at least one
		/// signature.
		/// </summary>
		private DocumentShortInfo MapDoc(DocumentInfo docInfo, string transViewName, bool? attachments, bool isAttach = false)
		{
			if (docInfo == null)
			{
				return null;
			}

			List<SignInfo> list = null;
			if (docInfo.SignInfos != null && docInfo.SignInfos.Any())
			{
				list = docInfo.SignInfos.Select(q => new SignInfo
				                                     {
					                                     CertificateId = q.CertificateId,
					                                     SignDate      = q.SignDate,
					                                     SignOk        = q.SignOk,
					                                     Signer        = q.Signer
				                                     }).ToList();
			}

			return new DocumentShortInfo
			       {
				       Filename      = docInfo.FileName,
				       IdIntoContainer = docInfo.IdIntoContainer,
				       Name = isAttach
					       ? !string.IsNullOrEmpty(docInfo.FileName)
						       ? docInfo.FileName
						       : !string.IsNullOrEmpty(transViewName)
							       ? transViewName
							       : docInfo.IdIntoContainer
					       : !string.IsNullOrEmpty(docInfo.DisplayName)
						       ? docInfo.DisplayName
						       : attachments.HasValue
							       ? transViewName
							       : docInfo.DisplayName,
				       SignInfo = list
			       };
		}
	}
}
