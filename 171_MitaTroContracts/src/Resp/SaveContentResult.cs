/*
 * Upload result: the id constructor records the content id, the current UTC time and Success true
 * in one step.
 */
using System;
using ApiContract.Common.Model;

namespace MitaTro.Contracts.Resp
{
    public class SaveContentResult : ResponseBase
    {
        /// <summary>
        /// Leaves Success false, ContentId null and UtcTimeOfUploadSuccess at DateTime.MinValue.
        /// </summary>
        public SaveContentResult()
        {
            
        }
        public SaveContentResult(string contentId)
        {
            ContentId = contentId;
            UtcTimeOfUploadSuccess = DateTime.UtcNow;
            Success = true;
        }
        public bool Success { get; set; }
        

        public string ContentId { get; set; }

        public DateTime UtcTimeOfUploadSuccess { get; set; }
    }
}
