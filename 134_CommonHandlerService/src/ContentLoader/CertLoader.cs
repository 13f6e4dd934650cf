/*
 * Fetches certificate bytes from the certificate repository by the given id, which is looked up as
 * a thumbprint, and writes them into a stream. The one-argument overload creates its own
 * MemoryStream and delegates to the two-argument one. Any failure in the lookup or the write is
 * logged with the id and rethrown.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CommonHandler.Interface.ContentLoader;
using CommonHandler.Interface.Exception;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.Extensions.Logging;

namespace CommonHandler.Service.ContentLoader
{
    public class CertLoader : ICertLoader
    {
        private readonly ICertRepo _certRepo;
        private readonly ILogger<CertLoader> _logger;

        public CertLoader(ICertRepo certRepo, ILogger<CertLoader> logger)
        {
            _certRepo = certRepo;
            _logger = logger;
        }

        /// <summary>
        /// The bytes are written through the stream, so the returned MemoryStream is positioned at
        /// its end; readers must seek to zero before reading.
        /// </summary>
        public async Task<Stream> LoadCertFromDb(string id)
        {
            var resStream = new MemoryStream();
            await LoadCertFromDb(id, resStream);
            return resStream;
        }

        public async Task LoadCertFromDb(string id, Stream contentResult)
        {
            try
            {
                var cert = await _certRepo.FindContentByThumb(id);
                if (cert == null)
                {
                    throw new CertFileNotFoundException(id);
                }

                await contentResult.WriteAsync(cert);
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при получении сертификата по id [{id}] ");
                throw;
            }
        }
    }
}
