/*
 * Lists the states a doc flow response record can be in.
 */
namespace Db.Interfaces.Entities.MainDb.DocFlows
{
    public enum DocFlowResponseState
    {
        New,
        Created,
        Halfway,
        Wait,
        Received,
        Answered,
        Responded
    }
}
