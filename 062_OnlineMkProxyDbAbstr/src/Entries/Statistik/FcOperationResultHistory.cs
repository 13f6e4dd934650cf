/*
 * Holds one row per saved check operation: its type, whether the result came from cache or from
 * the remote side, the linked result id, its duration and its date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace OnlineMkProxy.Db.Abstr.Entries.Statistik
{
    /// <summary>
    /// Сами проверки, где каждая успешная запись сохраняется
    /// </summary>
    public class FcOperationResultHistory
    {
        [Key] 
        public string IdOfSuccessOperation { get; set; }
        public string FcOperationType { get; set; }
        public string ValidateResultSrc { get; set; }    // CacheSet, RemoteSet
        public string IdOfOnlineResult { get; set; }
        /// <summary>
        /// Duration of the operation as an integer, with a text form kept alongside in
        /// TimeOfOperateString.
        /// </summary>
        public int TimeOfOperate { get; set; }
        public string TimeOfOperateString { get; set; }
        [DataType(DataType.DateTime)]
        public DateTime DateOfOperation { get; set; }
    }
}
