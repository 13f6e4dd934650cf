/*
 * Mutable upload outcome holding a status code, result id, success flag, error text and error
 * code.
 */
namespace OnlineMkProxy.Api.Interfaces.Models
{
    public class TxFileUploadResult
    {
        /// <summary>
        /// Leaves every property at its default: success false, both codes 0, both strings null.
        /// </summary>
        public TxFileUploadResult()
        {
        }

        public TxFileUploadResult(string errorText)
        {
            IsUploadSuccess = false;
            ErrorText = errorText;
        }

        public int StatusCode { get; set; }

        public string ResultId { get; set; }

        public bool IsUploadSuccess { get; set; }

        public string ErrorText { get; set; }

        public int ErrorCode { get; set; }

        /// <summary>
        /// Setting IsUploadSuccess to false repeats its default, so this yields the same state as
        /// the parameterless constructor.
        /// </summary>
        public static TxFileUploadResult FailedUploadOrCheck()
        {
            return new TxFileUploadResult
            {
                IsUploadSuccess = false
            };
        }

        /// <summary>
        /// Produces the same state as the errorText constructor.
        /// </summary>
        public static TxFileUploadResult FailedUploadOrCheck(string error)
        {
            return new TxFileUploadResult
            {
                IsUploadSuccess = false,
                ErrorText = error
            };
        }
    }
}
