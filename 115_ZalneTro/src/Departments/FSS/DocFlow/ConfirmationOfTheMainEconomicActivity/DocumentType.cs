/*
 * Defines the fixed set of document types for the main economic activity confirmation flow. Each
 * static instance pairs a document name with a code from 1 to 7 under that flow. A few instances
 * set extra properties through object initializers: IsConfirmationOperator,
 * AnswerDocumentTypeSelf, or an explicit AnswerDocumentType list.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity
{
	public sealed class DocumentType : Abstractions.Abstract.DocumentType
	{
		public static readonly DocumentType RequestPOVED =
			new DocumentType(
					"ЗапросПОВЭД",
					1
				);
		
		public static readonly DocumentType Description =
			new DocumentType(
					"описание",
					2
				);
		
		public static readonly DocumentType OperatorConfirmation =
			new DocumentType(
					"ПодтверждениеОператора",
					3
				)
			{
				IsConfirmationOperator = true
			};
		
		public static readonly DocumentType Quittance =
			new DocumentType(
					"Квитанция",
					4
				) { 
					AnswerDocumentTypeSelf = true 
				};
		
		public static readonly DocumentType RequestResult =
			new DocumentType(
					"ЗапросРезультата",
					5
				);
		
		public static readonly DocumentType ResultOfRequestPOVED =
			new DocumentType(
					"РезультатЗапросаПОВЭД",
					6
				)
			{
				AnswerDocumentTypeSelf = true
			};
		
		/// <summary>
		/// Static field initializers run in textual order, so RequestResult has to stay declared
		/// above this field. If it were moved below, it would still be null when this array is
		/// built.
		/// </summary>
		public static readonly DocumentType ProcessingNotice =
			new DocumentType(
					"ИзвещениеОбОбработке",
					7
				)
			{
				AnswerDocumentType = new Abstractions.Abstract.DocumentType[] { RequestResult }
			};

		/// <summary>
		/// The constructor is private, so the seven fields above are the only instances. Each id
		/// combines DocFlowType.ConfirmationOfTheMainEconomicActivity with the given code.
		/// </summary>
		private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.ConfirmationOfTheMainEconomicActivity, code)) { }
	}
}
