/*
 * Prepares answers to the fund's check request for one transaction of a docflow. Every public
 * method first runs LoadRequest, which fails unless the docflow exists and has a transaction with
 * the given id. Approve and SalaryRequest share ImportRequestToOs and differ only in the exception
 * type thrown when the request document cannot be fetched. Refuse skips Online Sprinter and writes
 * the reason to a text file instead.
 */
using Services.Shared.Models;

#nullable enable

namespace Fss.Services;

using System;
using System.IO;
using System.Threading.Tasks;
using CommonHandler.Interface.Exception;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Fss.Exceptions;
using Fss.Services.Interfaces;
using global::Services.Shared.Interfaces;
using global::Services.Shared.Interfaces.Generics;
using Microsoft.Extensions.Logging;
using TempFldOperator.Interfaces;

/// <summary>
/// Answers to the fund's request to check the directory data. Approval and the salary answer are made in Online
/// Sprinter: the request's document is imported there as a draft and its link is given back. A refusal is the
/// reason written to a file in the session temp folder, whose path is given back.
/// </summary>
public class FssResponseRequestCheckPrepareService : IFssResponseRequestCheckPrepareService
{
	private readonly ILogger<FssResponseRequestCheckPrepareService> _logger;
	private readonly IDocFlowsRepo<FssDocFlow> _docFlowsRepo;
	private readonly ITransactionsRepo<FssDocFlow, FssTransInfo> _transactionsRepo;
	private readonly IContentPreparer<FssDocFlow> _contentPreparer;
	private readonly IOnlineSprinterService _onlineSprinterService;
	private readonly ITempFldOperator _tempFldOperator;

	public FssResponseRequestCheckPrepareService(ILogger<FssResponseRequestCheckPrepareService> logger,
		IDocFlowsRepo<FssDocFlow> docFlowsRepo,
		ITransactionsRepo<FssDocFlow, FssTransInfo> transactionsRepo,
		IContentPreparer<FssDocFlow> contentPreparer,
		IOnlineSprinterService onlineSprinterService,
		ITempFldOperator tempFldOperator)
	{
		_logger = logger;
		_docFlowsRepo = docFlowsRepo;
		_transactionsRepo = transactionsRepo;
		_contentPreparer = contentPreparer;
		_onlineSprinterService = onlineSprinterService;
		_tempFldOperator = tempFldOperator;
	}

	/// <summary>
	/// The lambda chooses which exception type ImportRequestToOs throws if the transaction's main
	/// document cannot be obtained.
	/// </summary>
	public Task<OnlineSprinterLink?> Approve(long docFlowId, long transactionId) =>
		ImportRequestToOs(docFlowId, transactionId, message => new FssCreateAproveContentException(message));

	public Task<OnlineSprinterLink?> SalaryRequest(long docFlowId, long transactionId) =>
		ImportRequestToOs(docFlowId, transactionId, message => new FssCreateSalaryRequestException(message));

	public async Task<string?> Refuse(long docFlowId, long transactionId, string reason)
	{
		// LoadRequest runs outside the try, so not-found exceptions reach the caller unchanged
		// instead of becoming FssCreateRefuseFileException.
		var (docFlow, _) = await LoadRequest(docFlowId, transactionId);
		try
		{
			// The file name joins the two ids, e.g. docflow 15 and transaction 7 give
			// refuse_15_7.txt. Refusing the same pair again rewrites that file, because
			// WriteAllTextAsync replaces existing content.
			var path = Path.Combine(_tempFldOperator.CurrentSessionTempFolder, $"refuse_{docFlow.DocFlowId}_{transactionId}.txt");
			await File.WriteAllTextAsync(path, reason);
			return path;
		}
		catch (Exception e)
		{
			_logger.LogError(e, $"Не удалось создать файл отказа для ДО [{docFlowId}]");
			throw new FssCreateRefuseFileException("Не удалось создать файл отказа");
		}
	}

	private async Task<OnlineSprinterLink?> ImportRequestToOs(long docFlowId, long transactionId, Func<string, Exception> error)
	{
		var (docFlow, transaction) = await LoadRequest(docFlowId, transactionId);

		// Only fetching the document is wrapped in the supplied exception; errors from the Online
		// Sprinter import below propagate unchanged.
		TransactionFileInfo request;
		try
		{
			request = await _contentPreparer.GetTransactionMainDocument(transaction.Id, transaction.MessageId);
		}
		catch (Exception e)
		{
			_logger.LogError(e, $"Не удалось получить запрос ДО [{docFlowId}] транзакции [{transactionId}]");
			throw error("Не удалось подготовить данные для ответа на запрос");
		}

		// The request stream is disposed once the import returns or throws.
		await using (request.Stream)
		{
			return await _onlineSprinterService.ImportFileToOsAndCreateLink(request.Stream, request.FileName, docFlow.BoxName);
		}
	}

	private async Task<(FssDocFlow, FssTransInfo)> LoadRequest(long docFlowId, long transactionId)
	{
		var docFlow = await _docFlowsRepo.GetFirstOrDefaultById(docFlowId) ?? throw new DocFlowNotFoundException(docFlowId);
		// The transaction must match both ids, so a transaction id that belongs to another docflow
		// is reported as TransactionNotFoundException.
		var transaction = await _transactionsRepo.GetFirstWhereAsync(q => q.Id == transactionId && q.DocFlowId == docFlowId)
		                  ?? throw new TransactionNotFoundException(docFlowId, transactionId);
		return (docFlow, transaction);
	}
}
