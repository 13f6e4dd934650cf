using System.ComponentModel.DataAnnotations;

namespace OnlineMkProxy.Db.Abstr.Entries.Statistik
{
    /// <summary>
    /// Call statistics for one API route; repeats of a result raise CountOfSameResult instead of
    /// adding rows.
    /// </summary>
    public class ApiCallsStatus
    {
        [Key] public string IdOfCollStatus { get; set; }
        public string ApiPartType { get; set; }
        public string ApiRoute { get; set; }
        /// <summary>
        /// HTTP status, kept separate from ApiResultCode, which the API itself reports.
        /// </summary>
        public int HttpStatusCode { get; set; }
        
        /// <summary>
        /// resultCode от API
        /// </summary>
        public int ApiResultCode { get; set; }
        
        /// <summary>
        /// Кол-во одинаковых результатов. Сбрасывается при изменении поля result
        /// </summary>
        public int CountOfSameResult { get; set; }
    }
}
