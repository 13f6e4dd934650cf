/*
 * Shares most fields with FssReqAnswerInfo but does not inherit from it. It replaces ResponseOn
 * with ResultResponseOn and adds IdTransaction, ResultStatus and ResultUuid.
 */
namespace Db.Interfaces.Entities.MainDb.FssRequirements
{
    public class FssReqAnswerResultInfo
    {
        public long Id { get; set; }

        public string BoxName { get; set; }

        public long IdDocFlow { get; set; }

        public string DocFlowId { get; set; }

        public long IdTransaction { get; set; }

        public string IdMessage { get; set; }

        public int IdDocumentsGroup { get; set; }

        public int DocumentsType { get; set; }

        public int DocumentsCount { get; set; }

        public string UuidRecord { get; set; }

        public int ResultStatus { get; set; }

        public string ResultResponseOn { get; set; }

        public string ResultUuid { get; set; }
    }
}
