/*
 * Counts thrown exceptions by name and message, together with the name of the operation in which
 * they were raised.
 */
using System.ComponentModel.DataAnnotations;

namespace OnlineMkProxy.Db.Abstr.Entries.Statistik
{
    public class ExceptionsStatInfo
    {
        [Key]
        public string IdExceptionInfo { get; set; }
        public string ExceptionName { get; set; }
        public string ExceptionMessage { get; set; }
        public string FcOperationName { get; set; }
        public int ExceptionThrowCount { get; set; }
    }
}
