/*
 * Closes TransInfoBase over RpnDocFlow and adds no fields.
 */
namespace Db.Interfaces.Entities.MainDb.DocFlows.Rpn
{
    public class RpnTransInfo : TransInfoBase<RpnDocFlow>
    {
    }
}
