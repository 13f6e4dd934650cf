using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Models;
using ZalneTro.Abstractions.TypeIds;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.Document
{
	public sealed class DocumentType : Abstract.DocumentType
	{
		/// <summary>
		/// Codes are combined with DocFlowType.Document in the id. Here RefusalNotification is 5
		/// and AcceptanceQuittance is 6, the reverse of the ION flow (6 and 5), so numbers cannot
		/// be copied between flows. Only DispatchDateConfirmation carries IsConfirmationOperator.
		/// </summary>
		private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.Document, code))
		{
		}

		/// <summary>
		/// Документ
		/// Транзакции:
		/// "ДокументНП" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType Document = new DocumentType("документ", 1);

		/// <summary>
		/// Описание
		/// Транзакции:
		/// "ДокументНП" (Опциональный документ)
		/// </summary>
		public static readonly DocumentType Description = new DocumentType("описание", 2);

		/// <summary>
		/// Приложение
		/// </summary>
		public static readonly DocumentType Application = new DocumentType("приложение", 3);

		/// <summary>
		/// Подтверждение даты отправки
		/// Транзакции:
		/// "ДокументНО" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType DispatchDateConfirmation = new DocumentType("подтверждениеДатыОтправки", 4)
		{
			IsConfirmationOperator = true
		};

		/// <summary>
		/// Уведомление об отказе
		/// Транзакции:
		/// "РезультатПриемаДокументНО" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType RefusalNotification = new DocumentType("уведомлениеОбОтказе", 5);

		/// <summary>
		/// Квитанция о приеме
		/// Транзакции:
		/// "РезультатПриемаДокументНО" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType AcceptanceQuittance = new DocumentType("квитанцияОПриеме", 6);

		/// <summary>
		/// Извещение о получении
		/// </summary>
		public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении", 7);
	}
}
