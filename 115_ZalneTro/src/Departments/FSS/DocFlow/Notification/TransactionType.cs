/*
 * Declares the four transaction types of the FSS notification flow, codes 1 to 4. NoticeFSS is the
 * first transaction. It requires documents from a list passed in Flat check mode and checks their
 * signatures with the Soap sign type. ReadingConfirmation is the outgoing step that both signs and
 * checks its document with Soap. ReadingConfirmationDeliveryResult only checks a signature, and
 * ReadConfirmationResult closes the flow as Finished. Apart from NoticeFSS, each step requires the
 * single document type that shares its name.
 */
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Departments.FSS.DocFlow.Notification
{
	/// <summary>
	/// The base type is written out in full because the plain name TransactionType would resolve to
	/// this class itself. The private constructor below keeps the field set closed.
	/// </summary>
	public sealed class TransactionType : Abstractions.Abstract.TransactionType
	{
		/// <summary>
		/// RequiredDocs uses the overload that takes CheckRequiredDocsType.Flat, an array, and two
		/// null arguments, rather than the single-document form the other fields use. The check map
		/// uses the indexer form [key] = value, which assigns instead of calling Add. A key written
		/// a second time therefore replaces its earlier entry rather than throwing
		/// ArgumentException, as a { key, value } initializer would. Here NotificationStatusPayment
		/// and NotificationChangeEln are each written twice, both times with an identical Soap
		/// chooser. Application is in the required list but has no entry in the map.
		/// </summary>
		public static readonly TransactionType NoticeFSS =
			new TransactionType(
					"ИзвещениеФСС",
					1
				)
			{
				IsFirstTransaction = true,
				RequiredDocs =
					new RequiredDocs(
							CheckRequiredDocsType.Flat,
							new Abstractions.Abstract.DocumentType[]
							{
								DocumentType.NoticeFSS,
								DocumentType.NotificationStatusELN,
								DocumentType.InformationDataInconformity,
								DocumentType.NotificationChangeEln,
								DocumentType.NotificationStatusPayment,
								DocumentType.RequestCheckData,
								DocumentType.NotificationStatusPayment,
								DocumentType.NotificationChangeEln,
								DocumentType.SettlementsCertificate,
								DocumentType.ActDeskAudit,
								DocumentType.DecisionBringingResponsibilityDeskAudit,
								DocumentType.RefusalBringingResponsibilityDeskAudit,
								DocumentType.RequirementDocumentsDeskAudit,
								DocumentType.DecisionReimbursementDeskAudit,
								DocumentType.ActOnSiteInspection,
								DocumentType.DecisionBringingResponsibilityOnSiteInspection,
								DocumentType.RefusalBringingResponsibilityOnSiteInspection,
								DocumentType.RequirementDocumentsOnSiteInspection,
								DocumentType.DecisionReimbursementOnSiteInspection,
								DocumentType.ClaimPaymentArrears,
								DocumentType.DecisionPunishment,
								DocumentType.ClaimReimbursement,
								DocumentType.Application
							},
							null,
							null
						),
				UserReadableDescription = "Извещение ФСС",
				CheckSignDocumentsStrategy = 
					new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>
					{
						[DocumentType.NoticeFSS] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.NotificationStatusELN] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.InformationDataInconformity] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.NotificationChangeEln] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.NotificationStatusPayment] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.RequestCheckData] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.NotificationStatusPayment] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.NotificationChangeEln] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.SettlementsCertificate] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.ActDeskAudit] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.DecisionBringingResponsibilityDeskAudit] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.RefusalBringingResponsibilityDeskAudit] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.RequirementDocumentsDeskAudit] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.DecisionReimbursementDeskAudit] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.ActOnSiteInspection] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.DecisionBringingResponsibilityOnSiteInspection] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.RefusalBringingResponsibilityOnSiteInspection] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.RequirementDocumentsOnSiteInspection] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.DecisionReimbursementOnSiteInspection] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.ClaimPaymentArrears] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.DecisionPunishment] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							),
						[DocumentType.ClaimReimbursement] =
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							)
					}
			};
		
		/// <summary>
		/// This is the outgoing step (IsOut). Both the sign map and the check map are keyed by
		/// ReadingConfirmation and set to Soap, so the same sign type signs the document and
		/// verifies it. Unlike NoticeFSS, it is not flagged IsFirstTransaction.
		/// </summary>
		public static readonly TransactionType ReadingConfirmation =
			new TransactionType(
					"ПодтверждениеПрочтения",
					2
				)
			{
				IsOut = true,
				RequiredDocs =
					new RequiredDocs(
							DocumentType.ReadingConfirmation
						),
				UserReadableDescription = "Подтверждение прочтения",
				CheckSignDocumentsStrategy =
					new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>
					{
						{
							DocumentType.ReadingConfirmation,
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							)
						}
					},
				SignDocumentsStrategy =
					new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.Sign.ISign>>
					{
						{
							DocumentType.ReadingConfirmation,
							new Chooser<SignType, Abstractions.Strategy.Sign.ISign>
							(
								SignType.Soap
							)
						}
					}
			};
		
		/// <summary>
		/// Sets only a check map for its one document. It has no sign map and none of the IsOut,
		/// Finished or IsFirstTransaction flags.
		/// </summary>
		public static readonly TransactionType ReadingConfirmationDeliveryResult =
			new TransactionType(
					"ПодтверждениеПрочтенияРезультатДоставки",
					3
				)
			{
				RequiredDocs =
					new RequiredDocs(
							DocumentType.ReadingConfirmationDeliveryResult
						),
				UserReadableDescription = "Результат доставки подтверждения о прочтении",
				CheckSignDocumentsStrategy =
					new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>
					{
						{
							DocumentType.ReadingConfirmationDeliveryResult,
							new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							)
						}
					}
			};
		
		/// <summary>
		/// The only transaction in this class with Finished set. It defines neither a sign map nor
		/// a check map for its document.
		/// </summary>
		public static readonly TransactionType ReadConfirmationResult =
			new TransactionType(
					"РезультатПодтвержденияПрочтения",
					4
				)
			{
				Finished = true,
				RequiredDocs =
					new RequiredDocs(
							DocumentType.ReadConfirmationResult
						),
				UserReadableDescription = "Результат подтверждения прочтения"
			};

		/// <summary>
		/// Private, so instances are limited to the four fields above. Each id joins
		/// DocFlowType.Notification with the given code.
		/// </summary>
		private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Notification, code)) { }
	}
}
