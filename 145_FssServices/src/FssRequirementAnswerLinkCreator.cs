/*
 * Builds the Online Sprinter link for answering a requirement-of-documents docflow.
 * GenerateLinkForRedirect loads the docflow by id and checks that it is a notification whose main
 * document type has an entry in _answers. It then asks IOnlineSprinterService for a link that
 * creates the mapped answer type in the docflow's box.
 */
using Fss.Services.Interfaces;

#nullable enable

namespace Fss.Services;

using System.Collections.Generic;
using System.Threading.Tasks;
using CommonHandler.Interface.Exception;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Fss.Exceptions;
using global::Services.Shared.Interfaces;
using global::ZalneTro.Abstractions.Abstract;
using global::ZalneTro.Abstractions.Extensions.Regulations;
using DocFlowType = global::ZalneTro.Departments.FSS.DocFlow.DocFlowType;
using NotificationDocumentType = global::ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType;
using SubscriptionDocumentType = global::ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType;

/// <summary>
/// Link to Online Sprinter's form of the answer to the fund's requirement of documents: the desk-audit
/// requirement is answered by the desk-audit answer, the on-site one by the on-site answer.
/// </summary>
public class FssRequirementAnswerLinkCreator : IFssRequirementAnswerLinkCreator
{
	/// <summary>
	/// Keyed by the integer code of the notification's main document type, because
	/// FssDocFlow.MainDocumentType is compared as a code. GenerateLinkForRedirect rejects any type
	/// not listed here.
	/// </summary>
	private readonly Dictionary<int, DocumentType> _answers = new()
	{
		[NotificationDocumentType.RequirementDocumentsDeskAudit.GetCode()] = SubscriptionDocumentType.ResponseToRequestDeskAudit,
		[NotificationDocumentType.RequirementDocumentsOnSiteInspection.GetCode()] = SubscriptionDocumentType.ResponseToRequestOnSiteInspection
	};

	private readonly IDocFlowsRepo<FssDocFlow> _docFlowsRepo;
	private readonly IOnlineSprinterService _onlineSprinterService;

	public FssRequirementAnswerLinkCreator(IDocFlowsRepo<FssDocFlow> docFlowsRepo, IOnlineSprinterService onlineSprinterService)
	{
		_docFlowsRepo = docFlowsRepo;
		_onlineSprinterService = onlineSprinterService;
	}

	public async Task<string?> GenerateLinkForRedirect(long idDocFlow)
	{
		// A missing docflow raises DocFlowNotFoundException instead of giving a null result.
		var docFlow = await _docFlowsRepo.GetFirstOrDefaultById(idDocFlow) ?? throw new DocFlowNotFoundException(idDocFlow);

		// Both conditions must hold. A notification whose main document has the code of
		// RequirementDocumentsOnSiteInspection yields ResponseToRequestOnSiteInspection. Any other
		// docflow type, or any other notification document type, ends in
		// FssRequirementAsnwerCreatorException tagged with CreateLink.
		if (docFlow.DocFlowType != DocFlowType.Notification.GetCode() || !_answers.TryGetValue(docFlow.MainDocumentType, out var answer))
		{
			throw new FssRequirementAsnwerCreatorException($"Документооборот [{idDocFlow}] не является требованием документов",
				TypeOperationRequirement.CreateLink);
		}

		return await _onlineSprinterService.GenerateLinkForCreateDocumentType(docFlow.BoxName, answer);
	}
}
