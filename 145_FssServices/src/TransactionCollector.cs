/*
 * Specialises the shared transaction collector for FSS doc flows. It names the department and the
 * doc flow type used for error packages, and loads only the visible transactions of one doc flow.
 * It marks five transaction types from the report, sick-leave request, sick-leave and main
 * economic activity confirmation flows as disabled. It also lets a state stored on the transaction
 * override the state the base class would otherwise compute. The constructor only forwards its
 * dependencies to the base.
 */
using ZalneTro.Abstractions.Abstract;
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.MainDb.Base;
using global::Services.Shared.Interfaces;
using global::Services.Shared.Models;
using Microsoft.Extensions.Logging;

namespace Fss.Services;

using System.Collections.Generic;
using System.Linq;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using global::Services.Shared;
using global::ZalneTro.Departments;
using global::ZalneTro.Departments.FSS.DocFlow;
using ConfirmationTransactionType = global::ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType;
using RequestSickLeaveTransactionType = global::ZalneTro.Departments.FSS.DocFlow.RequestSickLeave.TransactionType;
using ReportTransactionType = global::ZalneTro.Departments.FSS.DocFlow.Report.TransactionType;
using SickLeaveTransactionType = global::ZalneTro.Departments.FSS.DocFlow.SickLeave.TransactionType;

public class TransactionCollector : TransactionCollectorBase<FssDocFlow, FssTransInfo>
{
	public TransactionCollector(ILogger<TransactionCollector> logger, IMessagePreparer messagePreparer,
		IDocFlowsRepo<FssDocFlow> docFlowsRepo, ITransactionsRepo<FssDocFlow, FssTransInfo> transactionsRepo,
		ITransactionOrderFactory transactionOrderFactory, IProgressFactory progressFactory) : base(logger, messagePreparer,
		docFlowsRepo, transactionsRepo, transactionOrderFactory, progressFactory)
	{ }

	protected override DocFlowType ErrorDocFlowType => DocFlowType.ErrorPackageHandling;

	protected override DepartmentType DepartmentType { get; } = DepartmentType.Fss;

	protected override List<FssTransInfo> GetTransactions(long docFlowId)
	{
		// The filter on doc flow id and IsVisible runs in the query, and ToList executes it at
		// once, so hidden transactions are left out. An unknown id gives an empty list.
		return TransactionsRepo.DbSet
			.Where(q => q.DocFlowId == docFlowId && q.IsVisible)
			.ToList();
	}

	protected override bool IsDisabledTransaction(TransactionType transaction)
	{
		// Each check uses the constant's Equals, so a transaction type from any other flow yields
		// false unless it is one of these five.
		return ReportTransactionType.DownloadNoticeNotice.Equals(transaction) ||
		       ReportTransactionType.DownloadResultNotice.Equals(transaction) ||
		       RequestSickLeaveTransactionType.ResultOfRequestConfirmation.Equals(transaction) ||
		       SickLeaveTransactionType.ResultOfAcceptanceInformationConfirmation.Equals(transaction) ||
		       ConfirmationTransactionType.ResultOfRequestConfirmation.Equals(transaction);
	}

	protected override void AddTransactionState(TransactionShortInfo result, TransDesc<FssDocFlow, FssTransInfo> transDesc)
	{
		// A stored State wins, and only when it is null does the base class fill result.State.
		if (!transDesc.TransInfo.State.HasValue)
			base.AddTransactionState(result,transDesc);
		else
			result.State = transDesc.TransInfo.State.Value;
	}
}
