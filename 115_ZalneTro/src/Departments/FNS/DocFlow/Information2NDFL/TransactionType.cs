using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.Information2NDFL
{
	/// <summary>
	/// Типы транзакций "Документооборот по вопросам формы 2 НДФЛ"
	/// </summary>
	[TransactionPackage(typeof(DocFlowType))]
	public sealed class TransactionType : Abstract.TransactionType
	{
		/// <summary>
		/// The exchange ends at the acceptance result: AcceptanceResultForm2NDFLNO is Finished and
		/// needs the protocol and the register together. Its reply NoticeAcceptanceResultNP is
		/// declared above it, as NoticeConfirmationNP is above ConfirmationForm2NDFLNO, because
		/// static fields initialise in declaration order. The IsOut steps are Form2NDFLNP, which
		/// opens the exchange, and the hidden notices. Codes: 1, 11, 10, 2, 6, 4.
		/// </summary>
		private TransactionType(string name, int code) :
			base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Information2NDFL, code))
		{
		}


		/// <summary>
		/// Форма 2НДФЛ НП
		/// </summary>
		public static readonly TransactionType Form2NDFLNP
			= new TransactionType("Форма2НДФЛНП", 1)
			{
				IsOut = true,
				IsFirstTransaction = true,
				RequiredDocs = new RequiredDocs(
					CheckRequiredDocsType.AndDocuments,
					DocumentType.Form2NDFL,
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

		/// <summary>
		/// Подтверждение формы 2 НДФЛ НО
		/// </summary>
		public static readonly TransactionType ConfirmationForm2NDFLNO
			= new TransactionType("ПодтверждениеФорма2НДФЛНО", 10)
			{
				AnswerTransactionType = NoticeConfirmationNP,
				RequiredDocs = new RequiredDocs(
					DocumentType.DispatchDateConfirmation)
			};

		/// <summary>
		/// Извещение о получении формы 2 НДФЛ НО
		/// </summary>
		public static readonly TransactionType NoticeForm2NDFLNO
			= new TransactionType("ИзвещениеФорма2НДФЛНО", 2)
			{
				RequiredDocs = new RequiredDocs(
					DocumentType.ReceiptNotice)
			};

		/// <summary>
		/// Извещение о получении результата приема НО
		/// </summary>
		public static readonly TransactionType NoticeAcceptanceResultNP
			= new TransactionType("ИзвещениеРезультатПриемаНП", 6)
			{
				IsOut = true,
				IsHideForUser = true,
				RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice)
			};

		/// <summary>
		/// Результат приема формы 2 НДФЛ НО
		/// </summary>
		public static readonly TransactionType AcceptanceResultForm2NDFLNO
			= new TransactionType("РезультатПриемаФорма2НДФЛНО", 4)
			{
				AnswerTransactionType = NoticeAcceptanceResultNP,
				Finished = true,
				RequiredDocs = new RequiredDocs(
					CheckRequiredDocsType.AndDocuments,
					DocumentType.AcceptanceProtocol2NDFL,
					DocumentType.AcceptedDocumentsRegister)
			};
	}
}
