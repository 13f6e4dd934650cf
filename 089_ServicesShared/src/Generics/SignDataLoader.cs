/*
 * Turns signature records into print parameters for visualization, filling a missing organization
 * name from the signer's stored certificate. It can also serialize those parameters to compact
 * JSON. GetSignDataJsonAsync builds on GetSignInfoParamsAsync, turning its null result for null or
 * empty input into an empty string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using Common.Interfaces.Models.Common;
using Db.Interfaces.MainDb.Repo.Common;
using Helper.Static.Common.Serialization;
using MK.Interface.Models.Impl.VisualizationParams;
using Services.Shared.Interfaces.Generics;
using IxdeTro.Interface.Base;


namespace Services.Shared.Generics
{
    internal class SignDataLoader : ISignDataLoader
    {
        #region Class stuff

        public SignDataLoader(ICertRepo certRepo, IIxdeTro ixdeTro)
        {
            _certRepo = certRepo;
            // Only the certificate operations of the IIxdeTro instance are kept.
            _certificateOperations = ixdeTro.IxdeTroCertificateOperations;
        }

        #endregion

        #region Implementation of ISignDataLoader

        /// <inheritdoc />
        public async Task<List<SignInfoParam>> GetSignInfoParamsAsync(List<SignInfo> signInfo)
        {
            // Null and empty input both yield null rather than an empty list.
            if (signInfo == null)
            {
                return null;
            }

            if (!signInfo.Any())
            {
                return null;
            }

            var list = new List<SignInfoParam>(signInfo.Count);

            foreach (var info in signInfo)
            {
                // Organization names are resolved one signer at a time in input order, and the
                // validity date prints as day.month.year with 24-hour time.
                var signParams = new SignInfoParam
                {
                    SerialNumber = info.SerialNumber,
                    Organization = await GetOrgNameAsync(info.OrgName, info.CertificateId),
                    Position = info.SignerPosition,
                    OwnerName = info.Signer,
                    CertValidityForPrint = info.CertValidityDate.ToString("dd.MM.yyyy HH:mm:ss")
                };


                list.Add(signParams);
            }

            return list;
        }

        /// <inheritdoc />
        public async Task<string> GetSignDataJsonAsync(List<SignInfo> signInfo)
        {
            var list = await GetSignInfoParamsAsync(signInfo);

            if (list == null)
            {
                return string.Empty;
            }

            // Relaxed escaping writes non-ASCII text such as Cyrillic names as is. The output is a
            // single line, and null properties are left out.
            return
                JsonSerializerHelper.JsonSerializeWithSettings(list, new JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                    WriteIndented = false,
                    IgnoreNullValues = true
                });
        }

        #endregion

        #region Service

        private readonly ICertRepo _certRepo;
        private readonly IIxdeTroCertificateOperations _certificateOperations;

        /// <summary>
        /// A non-empty organization name from the signature is returned as is. Otherwise the
        /// certificate content is found with certId as the thumbprint, and the O value of the
        /// certificate built from it is returned.
        /// </summary>
        private async Task<string> GetOrgNameAsync(string infoOrgName, string certId)
        {
            if (!string.IsNullOrEmpty(infoOrgName))
            {
                return infoOrgName;
            }

            return _certificateOperations.CreateCertByPublicKey(await _certRepo.FindContentByThumb(certId)).O;
        }

        #endregion
    }
}
