/*
 * Extension check on an FssDocFlow that tells whether it has both a SNILS and a sick-leave number.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;

namespace Db.Interfaces.Extensions
{
    public static class FssDocFlowExtension
    {
        public static bool IsSnilsAndSickleaveFilled(this FssDocFlow fssDocflow)
        {
            // Each string must be non-null and non-empty. A value of only spaces still counts as
            // filled.
            return !string.IsNullOrEmpty(fssDocflow.PersonSnils) && !string.IsNullOrEmpty(fssDocflow.SickLeaveNumber);
        }
    }
}
