namespace OnlineMkProxy.Api.Interfaces
{
    using OnlineFc.Contract.Response;
    using System;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// API-Interface for OnlineMk server.
    /// </summary>
    public interface IOnlineMkApiProxy
    {
        /// <summary>
        /// Get new fc-version from server.
        /// </summary>
        Task<VersionInfoResponse> GetFcVersion();

        /// <summary>
        /// Send collection of docs for validation.
        /// </summary>
        /// <param name="dateAboutBatch">stream with data about batch.</param>
        Task<Guid> SendToValidate(Stream dateAboutBatch, long batchSize, string batchHash);

        /// <summary>
        /// Get a validation results.
        /// </summary>
        /// <param name="idDocBatch">identifier of send batch.</param>
        Task<string> GetValidateResult(Guid idDocBatch);
    }
}
