/*
 * Declares the two document types of the PacketProcessingError doc flow as shared static
 * instances. Each one is identified by that flow plus a numeric code (1 or 2). Only
 * ErrorDescription sets IsAlwaysError.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.CYROVEL.DocFlow.PacketProcessingError
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.PacketProcessingError, code))
        {
        }

        public static readonly DocumentType ErrorDescription = new DocumentType("описаниеОшибки", 1) { IsAlwaysError = true };
        public static readonly DocumentType ErrorPackageDescription = new DocumentType("описаниеОшибочногоПакета", 2);
    }
}
