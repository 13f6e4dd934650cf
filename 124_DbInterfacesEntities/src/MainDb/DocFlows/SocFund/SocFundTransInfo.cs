using Common.Interfaces.Enums;

namespace Db.Interfaces.Entities.MainDb.DocFlows.SocFund
{
    /// <summary>
    /// State is nullable, so callers need another source, such as TransCode, when it is missing.
    /// </summary>
    public class SocFundTransInfo : TransInfoBase<SocFundDocFlow>
    {
        //может отличатся от кода транзакции
        //--> FOMS:MessageRequestDetail:Code
        // sadly this code inside message data, not even present in transcomders
        public DocFlowState? State { get; set; }
    }
}
