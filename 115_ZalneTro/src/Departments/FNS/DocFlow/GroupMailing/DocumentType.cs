using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Models;
using ZalneTro.Abstractions.TypeIds;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.GroupMailing
{
    public sealed class DocumentType : Abstract.DocumentType
    {
		/// <summary>
		/// Declaration order does not set the code. ReceiptNotice (5) is listed before
		/// DispatchDateConfirmation (4), and the id comes only from DocFlowType.GroupMailing plus
		/// the number passed here. ReceiptNotice is the document NoticeMailingNP requires.
		/// </summary>
		private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.GroupMailing, code))
		{
		}

		/// <summary>
		/// Рассылка
		/// Транзакции:
		/// "РассылкаНО" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType Mailing = new DocumentType("рассылка", 1);

		/// <summary>
		/// Описание
		/// Транзакции:
		/// "РассылкаНО" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType Description = new DocumentType("описание", 2);

		/// <summary>
		/// Приложение
		/// </summary>
		public static readonly DocumentType Application = new DocumentType("приложение", 3);

		/// <summary>
		/// Извещение о получении
		/// Транзакции:
		/// "ИзвещениеРассылкаНП" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении", 5);

		/// <summary>
		/// Подтверждение даты отправки
		/// </summary>
		public static readonly DocumentType DispatchDateConfirmation = new DocumentType("подтверждениеДатыОтправки", 4)
		{
			IsConfirmationOperator = true
		};
	}
}
