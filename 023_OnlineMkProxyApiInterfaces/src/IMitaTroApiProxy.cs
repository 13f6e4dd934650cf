/*
 * Contract with two overloads for loading a document to storage, from either a data stream or a
 * file Guid, each also taking a hash and file name.
 */
namespace OnlineMkProxy.Api.Interfaces
{
    using OnlineMkProxy.Api.Interfaces.Models;
    using System;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// API-tx-cloud-stor-proxy
    /// </summary>
    public interface IMitaTroApiProxy
    {
        Task<TxFileUploadResult> LoadCompressDocToStorage(
            Stream dataToLoad,
            string hash,
            string nameOfFile);

        Task<TxFileUploadResult> LoadCompressDocToStorage(
            Guid fileId,
            string hash,
            string nameOfFile);
    }
}
