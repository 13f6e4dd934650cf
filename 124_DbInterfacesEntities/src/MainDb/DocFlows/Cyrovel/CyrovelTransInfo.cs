using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;

namespace Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel
{
    /// <summary>
    /// Adds no fields; it only closes TransInfoBase over CyrovelDocFlow.
    /// </summary>
    public class CyrovelTransInfo : TransInfoBase<CyrovelDocFlow>
    {
    }
}
