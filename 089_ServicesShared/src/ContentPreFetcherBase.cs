/*
 * Copies a certificate from the database into the session's temporary folder as "cer_{id}.der",
 * where ContentPreparerBase.GetCerInfo later opens it. Returns the file name and the relative URL
 * "api/{department}/cert/{id}", a path that ContentLoaderBase routes back to that certificate.
 * Derived classes supply the department.
 */
using System.IO;
using System.Threading.Tasks;
using CommonHandler.Interface.ContentLoader;
using Helper.Static.Common.Stream;
using Services.Shared.Models;
using TempFldOperator.Interfaces;
using ZalneTro.Departments;

namespace Services.Shared
{
    public abstract class ContentPreFetcherBase : Interfaces.IContentPreFetcher
    {
        protected abstract DepartmentType DepartmentType { get; }
        protected abstract string DepartmentName { get; }

        protected ContentPreFetcherBase(ICertLoader certLoader, ITempFldOperator tempFldOperator)
        {
            CertLoader = certLoader;
            TempFldOperator = tempFldOperator;
        }

        protected ICertLoader CertLoader { get; }
        protected ITempFldOperator TempFldOperator { get; }

        public async Task<ContentFetchResult> Cert(string certId)
        {
            var resFilePath = Path.Combine(TempFldOperator.CurrentSessionTempFolder, "cer_" + certId + ".der");
            
            var resObject = new ContentFetchResult
            {
                FileName = certId + ".der",
                LoadedUrlPart = "api/" + DepartmentName + "/cert/" + certId
            };

            // FileMode.OpenOrCreate does not truncate, so without deleting first, a shorter
            // certificate would leave the old file's trailing bytes.
            if (File.Exists(resFilePath))
                File.Delete(resFilePath);

            var stream = await CertLoader.LoadCertFromDb(certId);

            await using (var fileStream = new FileStream(resFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                // Rewinds the source when possible so the copy starts at its first byte.
                stream.SeekToBeginIfCan();
                await stream.CopyToAsync(fileStream);
                return resObject;
            }
        }
    }
}
