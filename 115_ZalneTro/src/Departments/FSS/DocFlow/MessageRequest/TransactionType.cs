/*
 * Declares the two transaction types of the FSS message request flow. Both are hidden from the
 * user, and both require the same MessageRequestFSS document. MessageRequestFSS (code 1) is the
 * first transaction and names SignedMessageRequestFSS (code 2) as its answer. That outgoing,
 * finished step signs the document and checks its signature, using the Soap sign type for both.
 */
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.FSS.DocFlow.MessageRequest
{
	public sealed class TransactionType : Abstractions.Abstract.TransactionType
	{
		/// <summary>
		/// Declared first even though its code is 2, because the field below refers to it.
		/// </summary>
		public static readonly TransactionType SignedMessageRequestFSS =
			new TransactionType(
					"ЗапросСообщенияФССПодписанный",
					2
				)
			{
				Finished = true,
				IsHideForUser = true,
				IsOut = true,
				RequiredDocs =
					new RequiredDocs(
							DocumentType.MessageRequestFSS
						),
				SignDocumentsStrategy = 
					new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.Sign.ISign>>
					{
						{
							DocumentType.MessageRequestFSS, 
							new Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.Sign.ISign>
							(
								SignType.Soap
							) 
						}
					},
				CheckSignDocumentsStrategy = 
					new Dictionary<Abstractions.Abstract.DocumentType, Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>
					{
						{
							DocumentType.MessageRequestFSS, 
							new Helpers.Abstractions.Choosers.Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>
							(
								SignType.Soap
							) 
						}
					}
			};

		/// <summary>
		/// Static field initializers run in textual order. If this field were placed above
		/// SignedMessageRequestFSS, AnswerTransactionType would be assigned null.
		/// </summary>
		public static readonly TransactionType MessageRequestFSS =
			new TransactionType(
					"ЗапросСообщенияФСС",
					1
				) 
			{ 
				IsFirstTransaction = true,
				IsHideForUser = true,
				AnswerTransactionType = SignedMessageRequestFSS,
				RequiredDocs =
					new RequiredDocs(
							DocumentType.MessageRequestFSS
						)
			}; 

		private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.MessageRequest, code)) { }
	}
}
