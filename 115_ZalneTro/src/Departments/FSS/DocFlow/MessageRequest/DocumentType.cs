/*
 * Declares the only document type of the FSS message request flow, code 1, marked
 * AnswerDocumentTypeSelf. Its private constructor keeps this field the sole instance.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.FSS.DocFlow.MessageRequest
{
	public sealed class DocumentType : Abstractions.Abstract.DocumentType
	{
		public static readonly DocumentType MessageRequestFSS =
			new DocumentType(
					"ЗапросСообщенияФСС",
					1
				)
			{
				AnswerDocumentTypeSelf = true
			};

		private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.MessageRequest, code)) { }
	}
}
