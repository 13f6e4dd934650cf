/*
 * Reads where a document type sits in the hierarchy. Its Value.BaseType is the document flow, that
 * flow's Value.BaseType is the department, and Value.Code is the document's own code.
 */
using ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Abstractions.Extensions.Regulations
{
    public static class DocumentTypeExtension
    {
        public static DepartmentType GetDepartmentType(this DocumentType documentType)
        {
            return documentType.Value.BaseType.Value.BaseType;
        }
        public static DocFlowType GetDocFlowType(this DocumentType documentType)
        {
            return documentType.Value.BaseType;
        }
        public static int GetCode(this DocumentType documentType)
        {
            return documentType.Value.Code;
        }
    }
}
