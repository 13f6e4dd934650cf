/*
 * Fns doc-flow row with a string DocFlowId, protocol text, an integer Status and the owning
 * BoxName.
 */
namespace Db.Interfaces.Entities.MainDb.Fns
{
    public class FnsTable
    {
        public string DocFlowId { get; set; }

        public string Protocol { get; set; }

        public int Status { get; set; }

        public string BoxName { get; set; }
    }
}
