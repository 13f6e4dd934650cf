/*
 * Adds MainDocumentType and an IsVisible flag to TransInfoBase. IsVisible starts as true on new
 * instances.
 */
namespace Db.Interfaces.Entities.MainDb.DocFlows
{
    public class TransInfoEx<TType> : TransInfoBase<TType> where TType : DocFlowBase
    {
        //foms/document/document_type
        public int MainDocumentType { get; set; }
        //foms/document/hide
        public bool IsVisible { get; set; } = true;
    }
}
