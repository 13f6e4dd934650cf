/*
 * Requirement row for a box and doc flow. It holds the document type and count, a message id and
 * two uuids.
 */
namespace Db.Interfaces.Entities.MainDb.FssRequirements
{
    public class FssRequirementsInfo
    {
        public long Id { get; set; }

        public string BoxName { get; set; }

        public string DocFlowId { get; set; }

        /// <summary>
        /// A long here, while FssResponse.IdRequirement is a string.
        /// </summary>
        public long IdRequirement { get; set; }

        public int DocumentsType { get; set; }

        public int DocumentsCount { get; set; }

        public string UuidRecord { get; set; }

        public string ReqUuid { get; set; }

        public string IdMessage { get; set; }
    }
}
