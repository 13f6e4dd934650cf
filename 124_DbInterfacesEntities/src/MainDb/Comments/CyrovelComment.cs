using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;

namespace Db.Interfaces.Entities.MainDb.Comments
{
    /// <summary>
    /// Adds only the navigation to the parent CyrovelDocFlow.
    /// </summary>
    public class CyrovelComment : CommentBase
    {
        public CyrovelDocFlow DocFlow { get; set; }
    }
}
