using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Models;
using ZalneTro.Abstractions.TypeIds;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.ION
{
	/// <summary>
	/// RefusalNotification is the only kind here flagged IsAlwaysError. It is one of the two
	/// alternatives AcceptanceResultRequestNO accepts under OrDocuments, so that result carries
	/// either a quittance or this refusal. Only DispatchDateConfirmation has
	/// IsConfirmationOperator.
	/// </summary>
	public sealed class DocumentType : Abstract.DocumentType
	{
		/// <summary>
		/// Private, so the fields below are the full set for the ION flow. Codes 1 to 8 are
		/// combined with DocFlowType.ION in the id. ReceiptNotice is the one document every hidden
		/// outgoing notice step requires.
		/// </summary>
		private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.ION, code))
		{
		}

		/// <summary>
		/// Запрос
		/// Транзакции:
		/// "ЗапросНП" (Обязательный документ)
		/// Услуги:
		/// "Предоставление информации по запросу об особенностях исполнения физическими лицами
		/// обязанности по представлению деклараций о доходах и расходах, 
		/// а также об источниках получения средств, за счет которых совершены сделки"
		/// </summary>
		public static readonly DocumentType Request = new DocumentType("запрос", 1);

		/// <summary>
		/// Описание
		/// 
		/// Транзакции:
		/// "ЗапросНП" (Обязательный документ)
		/// "ОтветНО" (Обязательный документ)
		/// Услуги:
		/// "Предоставление информации по запросу об особенностях исполнения физическими лицами
		/// обязанности по представлению деклараций о доходах и расходах, 
		/// а также об источниках получения средств, за счет которых совершены сделки"
		/// </summary>
		public static readonly DocumentType Description = new DocumentType("описание", 2);

		/// <summary>
		/// Доверенность
		/// </summary>
		public static readonly DocumentType PoA = new DocumentType("доверенность", 3);

		/// <summary>
		/// Подтверждение даты отправки
		/// Транзакции:
		/// "ПодтверждениеЗапросНО" (Обязательный документ)
		/// Услуги:
		/// "Предоставление информации по запросу об особенностях исполнения физическими лицами
		/// обязанности по представлению деклараций о доходах и расходах, 
		/// а также об источниках получения средств, за счет которых совершены сделки"
		/// </summary>
		public static readonly DocumentType DispatchDateConfirmation = new DocumentType("подтверждениеДатыОтправки", 4)
		{
			IsConfirmationOperator = true
		};

		/// <summary>
		/// Квитанция о приеме
		/// Транзакции:
		/// "РезультатПриемаЗапросНО" (Обязательный документ)
		/// Услуги:
		/// "Предоставление информации по запросу об особенностях исполнения физическими лицами
		/// обязанности по представлению деклараций о доходах и расходах, 
		/// а также об источниках получения средств, за счет которых совершены сделки"
		/// </summary>
		public static readonly DocumentType AcceptanceQuittance = new DocumentType("квитанцияОПриеме", 5);

		/// <summary>
		/// Уведомление об отказе
		/// Транзакции:
		/// "РезультатПриемаЗапросНО" (Опциональный документ)
		/// Услуги:
		/// "Предоставление информации по запросу об особенностях исполнения физическими лицами
		/// обязанности по представлению деклараций о доходах и расходах, 
		/// а также об источниках получения средств, за счет которых совершены сделки"
		/// </summary>
		public static readonly DocumentType RefusalNotification = new DocumentType("уведомлениеОбОтказе", 6)
		{
			IsAlwaysError = true
		};

		/// <summary>
		/// Ответ
		/// Транзакции:
		/// "ОтветНО" (Обязательный документ)
		/// Услуги:
		/// "Предоставление информации по запросу об особенностях исполнения физическими лицами
		/// обязанности по представлению деклараций о доходах и расходах, 
		/// а также об источниках получения средств, за счет которых совершены сделки"
		/// </summary>
		public static readonly DocumentType Answer = new DocumentType("ответ", 7);

		/// <summary>
		/// Извещение о получении
		/// </summary>
		public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении", 8);
	}
}
