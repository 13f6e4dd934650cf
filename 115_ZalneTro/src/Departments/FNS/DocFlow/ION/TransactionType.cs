using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.ION
{
	/// <summary>
	/// Типы транзакций "Документооборот по вопросам получения информации об исполнении обязанности по представлению деклараций о доходах и расходах"
	/// </summary>
	[TransactionPackage(typeof(DocFlowType))]
	public sealed class TransactionType : Abstract.TransactionType
	{
		/// <summary>
		/// The steps are as follows. RequestNP is IsOut and opens the exchange.
		/// ConfirmationRequestNO, NoticeRequestNO, AcceptanceResultRequestNO and
		/// ProcessingResultRequestNO are not IsOut, and three of them name a hidden outgoing notice
		/// as their reply. ProcessingResultRequestNO needs only the Answer document and is the step
		/// marked Finished. Each reply field sits above the step that references it, because static
		/// fields initialise in textual order and a later one would still be null. Codes: 1, 11,
		/// 10, 2, 6, 4, 9, 7.
		/// </summary>
		private TransactionType(string name, int code) :
			base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.ION, code))
		{
		}


		/// <summary>
		/// Запрос НП
		/// </summary>
		public static readonly TransactionType RequestNP
			= new TransactionType("ЗапросНП", 1)
			{
				IsOut = true,
				IsFirstTransaction = true,
				RequiredDocs = new RequiredDocs(
					CheckRequiredDocsType.AndDocuments,
					DocumentType.Request,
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
		/// Подтверждение запроса НО
		/// </summary>
		public static readonly TransactionType ConfirmationRequestNO
			= new TransactionType("ПодтверждениеЗапросНО", 10)
			{
				AnswerTransactionType = NoticeConfirmationNP,
				RequiredDocs = new RequiredDocs(
					DocumentType.DispatchDateConfirmation)
			};

		/// <summary>
		/// Извещение о получении запроса НО
		/// </summary>
		public static readonly TransactionType NoticeRequestNO
			= new TransactionType("ИзвещениеЗапросНО", 2)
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
		/// Результат приема запроса НО
		/// </summary>
		public static readonly TransactionType AcceptanceResultRequestNO
			= new TransactionType("РезультатПриемаЗапросНО", 4)
			{
				AnswerTransactionType = NoticeAcceptanceResultNP,
				RequiredDocs = new RequiredDocs(
					CheckRequiredDocsType.OrDocuments,
					DocumentType.AcceptanceQuittance,
					DocumentType.RefusalNotification)
			};

		/// <summary>
		/// Извещение о получении результата обработки НО
		/// </summary>
		public static readonly TransactionType NoticeProcessingResultNP
			= new TransactionType("ИзвещениеРезультатОбработкиНП", 9)
			{
				IsOut = true,
				IsHideForUser = true,
				RequiredDocs = new RequiredDocs(
					DocumentType.ReceiptNotice)
			};

		/// <summary>
		/// Результат обработки запроса НО
		/// </summary>
		public static readonly TransactionType ProcessingResultRequestNO
			= new TransactionType("РезультатОбработкиЗапросНО", 7)
			{
				AnswerTransactionType = NoticeProcessingResultNP,
				Finished = true,
				RequiredDocs = new RequiredDocs(
					DocumentType.Answer)
			};
	}
}
