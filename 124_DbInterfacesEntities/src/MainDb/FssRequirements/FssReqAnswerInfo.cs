/*
 * Answer to an Fss requirement for a box. It links to a doc flow by both the long IdDocFlow and
 * the string DocFlowId, and holds the message id, document group, type and count.
 */
namespace Db.Interfaces.Entities.MainDb.FssRequirements
{
    public class FssReqAnswerInfo
    {
        public long Id { get; set; }

        public string BoxName { get; set; }

        public long IdDocFlow { get; set; }

        public string DocFlowId { get; set; }

        public string IdMessage { get; set; }

        public string ResponseOn { get; set; }

        public int IdDocumentsGroup { get; set; }

        public int DocumentsType { get; set; }

        public int DocumentsCount { get; set; }

        public string UuidRecord { get; set; }
    }
}
