/*
 * Internal bundle of a transaction type, a main document Dictionary and an FssDocFlow entity, with
 * settable properties and no logic.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Models
{
    internal class FssSickLeaveParams
    {
        public TransactionType TransactionType { get; set; }
        public Dictionary MainDocDic { get; set; }
        public FssDocFlow FssDocFlow { get; set; }
    }
}
