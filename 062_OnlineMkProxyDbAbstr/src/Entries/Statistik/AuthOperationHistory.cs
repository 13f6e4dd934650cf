/*
 * Records the outcome of one authorization operation: its type, whether it succeeded, the result
 * code returned by the API, and a same-result counter.
 */
using System.ComponentModel.DataAnnotations;

namespace OnlineMkProxy.Db.Abstr.Entries.Statistik
{
    public class AuthOperationHistory
    {
        [Key] public string IdAuthOperationHistory { get; set; }
        public string AuthOperationType { get; set; }
        public bool IsOperationSuccess { get; set; }
        public int ApiResultCode { get; set; }
        /// <summary>
        /// На какой итерации возникла проблема
        /// </summary>
        public int CountOfSameResult { get; set; }
    }
}
