/*
 * Defines the fixed set of transaction types for the LetterNO document flow as static readonly
 * instances, each built through the private constructor. LetterNO is marked as the first
 * transaction. It requires both Letter and Description documents (AndDocuments) and names
 * NoticeLetterNP as its answer transaction. NoticeLetterNP and NoticeConfirmationNP are outgoing
 * and hidden from the user, and each requires only a ReceiptNotice. NoticeLetterNP is declared
 * before LetterNO because static field initializers run in textual order; otherwise
 * AnswerTransactionType would read null.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.LetterNO
{
	/// <summary>
	/// Типы транзакций "Документооборот по письмам"
	/// </summary>
	[TransactionPackage(typeof(DocFlowType))]
	public sealed class TransactionType : Abstract.TransactionType
	{
		/// <summary>
		/// Private, so the static fields below are the only instances; each code is wrapped with
		/// DocFlowType.LetterNO into the RegulationsTypeId passed to the base class.
		/// </summary>
		private TransactionType(string name, int code) :
			base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.LetterNO, code))
		{
		}


		/// <summary>
		/// Извещение о получении Письма НП
		/// </summary>
		public static readonly TransactionType NoticeLetterNP
			= new TransactionType("ИзвещениеПисьмоНП", 3)
			{
				IsOut = true,
				IsHideForUser = true,
				RequiredDocs = new RequiredDocs(
					DocumentType.ReceiptNotice)
			};

		/// <summary>
		/// Письмо НО
		/// </summary>
		public static readonly TransactionType LetterNO
			= new TransactionType("ПисьмоНО", 1)
			{
				IsFirstTransaction = true,
				AnswerTransactionType = NoticeLetterNP,
				RequiredDocs = new RequiredDocs(
					CheckRequiredDocsType.AndDocuments,
					DocumentType.Letter,
					DocumentType.Description)
			};

		/// <summary>
		/// Извещение о получении подтверждения НП
		/// </summary>
		public static readonly TransactionType NoticeConfirmationNP
			= new TransactionType("ИзвещениеПодтверждениеНП", 11)
			{
				IsOut = true,
				IsHideForUser = true,
				RequiredDocs = new RequiredDocs(
					DocumentType.ReceiptNotice)
			};
	}
}
