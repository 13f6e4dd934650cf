using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.Notification
{
	/// <summary>
	/// Типы транзакций "Документооборот по вопросам выплаты нового субсидирования"
	/// </summary>
	[TransactionPackage(typeof(DocFlowType))]
	public sealed class TransactionType : Abstract.TransactionType
	{
		/// <summary>
		/// Instances exist only as the static fields below. The id pairs DocFlowType.Notification
		/// with the code, so the same number in another flow gives a different id. Static fields
		/// initialise in declaration order, so each reply type sits above the type that names it as
		/// AnswerTransactionType; if it were moved below, that property would still be null when
		/// read. Codes follow no declaration order: 1, 2, 6, 4, 8, 7.
		/// </summary>
		private TransactionType(string name, int code) :
			base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Notification, code))
		{
		}


		/// <summary>
		/// Уведомление НП
		/// </summary>
		public static readonly TransactionType NotificationNP
			= new TransactionType("УведомлениеНП", 1)
			{
				IsOut = true,
				IsFirstTransaction = true,
				RequiredDocs = new RequiredDocs(
					CheckRequiredDocsType.AndDocuments,
					DocumentType.Notification,
					DocumentType.Description)
			};

		/// <summary>
		/// Извещение о получении уведомления с результатом приема НО
		/// </summary>
		public static readonly TransactionType NoticeNotificationNO
			= new TransactionType("ИзвещениеУведомлениеНО", 2)
			{
				RequiredDocs = new RequiredDocs(
					DocumentType.ReceiptNotice)
			};

		/// <summary>
		/// Извещение о получении результата приема НО
		/// </summary>
		public static readonly TransactionType AcceptanceResultOfReceiptNP
			= new TransactionType("ИзвещениеРезультатПриемаНП", 6)
			{
				IsOut = true,
				IsHideForUser = true,
				RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice)
			};

		/// <summary>
		/// Результат приема уведомления НО
		/// </summary>
		public static readonly TransactionType AcceptanceResultNotificationNO
			= new TransactionType("РезультатПриемаУведомлениеНО", 4)
			{
				AnswerTransactionType = AcceptanceResultOfReceiptNP,
				RequiredDocs = new RequiredDocs(
					CheckRequiredDocsType.OrDocuments,
					DocumentType.RefusalNotification,
					DocumentType.AcceptanceQuittance)
			};

		/// <summary>
		/// Извещение о получении подтверждения НП
		/// </summary>
		public static readonly TransactionType NoticeConfirmationNP
			= new TransactionType("ИзвещениеПодтверждениеНП", 8)
			{
				IsOut = true,
				IsHideForUser = true,
				RequiredDocs = new RequiredDocs(
					DocumentType.ReceiptNotice)
			};

		/// <summary>
		/// Подтверждение уведомления НО
		/// </summary>
		public static readonly TransactionType ConfirmationNotificationNO
			= new TransactionType("ПодтверждениеУведомлениеНО", 7)
			{
				AnswerTransactionType = NoticeConfirmationNP,
				RequiredDocs = new RequiredDocs(
					DocumentType.DispatchDateConfirmation)
			};
	}
}
