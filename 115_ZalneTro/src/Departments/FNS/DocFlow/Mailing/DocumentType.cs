/*
 * Declares the document kinds of the Mailing document flow as static readonly instances, each with
 * a name and a code from 1 to 5. Mailing.TransactionType.MailingNO requires Mailing and
 * Description together.
 */
using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Models;
using ZalneTro.Abstractions.TypeIds;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.Mailing
{
    /// <summary>
    /// Of the five instances, only DispatchDateConfirmation sets IsConfirmationOperator.
    /// </summary>
    public sealed class DocumentType : Abstract.DocumentType
    {
		/// <summary>
		/// Private, so these fields form a closed set; each code is paired with DocFlowType.Mailing
		/// in the RegulationsTypeId.
		/// </summary>
		private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.Mailing, code))
		{
		}

		/// <summary>
		/// Рассылка
		/// </summary>
		public static readonly DocumentType Mailing = new DocumentType("рассылка", 1);

		/// <summary>
		/// Описание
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
