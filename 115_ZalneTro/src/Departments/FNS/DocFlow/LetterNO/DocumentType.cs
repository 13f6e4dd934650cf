using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Models;
using ZalneTro.Abstractions.TypeIds;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.LetterNO
{
	public sealed class DocumentType : Abstract.DocumentType
	{
		/// <summary>
		/// The id scopes codes to the LetterNO flow, so code 2 here is not the Description of
		/// another flow. Only DispatchDateConfirmation carries IsConfirmationOperator.
		/// </summary>
		private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.LetterNO, code))
		{
		}

		/// <summary>
		/// Письмо
		/// Транзакции:
		/// "ПисьмоНО" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType Letter = new DocumentType("письмо", 1);

		/// <summary>
		/// Описание
		/// Транзакции:
		/// "ПисьмоНО" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType Description = new DocumentType("описание", 2);

		/// <summary>
		/// Приложение
		/// </summary>
		public static readonly DocumentType Application = new DocumentType("приложение", 3);

		/// <summary>
		/// Подтверждение даты отправки
		/// </summary>
		public static readonly DocumentType DispatchDateConfirmation = new DocumentType("подтверждениеДатыОтправки", 4)
		{
			IsConfirmationOperator = true
		};

		/// <summary>
		/// Извещение о получении
		/// </summary>
		public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении", 5);
	}
}
