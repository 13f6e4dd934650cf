using Common.Interfaces.Enums;

namespace Db.Interfaces.Entities.MainDb.DocFlows.Fss
{
    /// <summary>
    /// Takes MainDocumentType and an IsVisible that defaults to true from TransInfoEx.
    /// </summary>
    public class FssTransInfo : TransInfoEx<FssDocFlow>
    {
        //может отличатся от кода транзакции
        public DocFlowState? State { get; set; }
    }
}
