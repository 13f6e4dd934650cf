using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Models;
using ZalneTro.Abstractions.TypeIds;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.Information2NDFL
{
	/// <summary>
	/// Only DispatchDateConfirmation is flagged IsConfirmationOperator.
	/// </summary>
	public sealed class DocumentType : Abstract.DocumentType
	{
		/// <summary>
		/// Codes are paired with DocFlowType.Information2NDFL in the id. The acceptance result
		/// needs both AcceptanceProtocol2NDFL and AcceptedDocumentsRegister under AndDocuments, so
		/// neither one alone satisfies that step.
		/// </summary>
		private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.Information2NDFL, code))
		{
		}

		/// <summary>
		/// Форма 2НДФЛ
		/// Транзакции:
		/// "Форма2НДФЛНП" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType Form2NDFL = new DocumentType("форма2НДФЛ", 1);

		/// <summary>
		/// Описание
		/// Транзакции:
		/// "Форма2НДФЛНП" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType Description = new DocumentType("описание", 2);

		/// <summary>
		/// Доверенность
		/// </summary>
		public static readonly DocumentType PoA = new DocumentType("доверенность", 3);

		/// <summary>
		/// Подтверждение даты отправки
		/// Транзакции:
		/// ПодтверждениеФорма2НДФЛНО (Обязательный документ)
		/// </summary>
		public static readonly DocumentType DispatchDateConfirmation = new DocumentType("подтверждениеДатыОтправки", 4)
		{
			IsConfirmationOperator = true
		};

		/// <summary>
		/// Протокол приема формы 2 НДФЛ
		/// Транзакции:
		/// "РезультатПриемаФорма2НДФЛНО" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType AcceptanceProtocol2NDFL = new DocumentType("протоколПриема2НДФЛ", 5);

		/// <summary>
		/// Реестр принятых документов
		/// "РезультатПриемаФорма2НДФЛНО" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType AcceptedDocumentsRegister = new DocumentType("реестрПринятыхДокументов", 6);

		/// <summary>
		/// Извещение о получении
		/// </summary>
		public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении", 7);
	}
}
