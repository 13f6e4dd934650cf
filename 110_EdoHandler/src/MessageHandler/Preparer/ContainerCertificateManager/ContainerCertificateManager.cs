/*
 * Adds the encryption certificate to ReportEfs containers as an extra document.
 * AddCertificateInfoAsync requires the direction to carry a SocFundDirectionInfo. It loads the
 * certificate bytes from ICertRepo by the thumbprint stored in SocFundDirections and appends an
 * EncryptionCertificate document built by IDocumentFactory. Containers of any other doc flow are
 * returned unchanged.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Db.Interfaces.MainDb.Repo.Common;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ContainerCertificateManager;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Departments.PFR.DocFlow;
using DocTypeReportEfs = ZalneTro.Departments.PFR.DocFlow.ReportEfs.DocumentType;

namespace EdoHandler.MessageHandler.Preparer.ContainerCertificateManager
{
    public class ContainerCertificateManager : IContainerCertificateManager
    {
        private readonly IDocumentFactory _documentFactory;
        private readonly ICertRepo _certRepo;

        public ContainerCertificateManager(IDocumentFactory documentFactory, ICertRepo certRepo)
        {
            _documentFactory = documentFactory;
            _certRepo = certRepo;
        }

        public async Task AddCertificateInfoAsync(IContainer container, DirectionInfo directionInfo)
        {
            if (container.Package.DocFlowType == DocFlowType.ReportEfs)
            {
                // A ReportEfs container with any other direction type fails here, before anything
                // is added to the container.
                if (directionInfo.ConcreteDirection is not SocFundDirectionInfo info)
                    throw new Exception(
                        $"Неподдерживаемый тип данных для {typeof(ContainerCertificateManager)}, ожидался {nameof(SocFundDirectionInfo)}");

                var document = _documentFactory.CreateWithContent(DocTypeReportEfs.EncryptionCertificate);
                var content = await GetCertInfoAsync(info);
                document.Content = content;
                // The file name is the thumbprint with a .der extension, so thumbprint AB12 gives
                // AB12.der.
                document.OriginalFileName = info.SocFundDirections.CertificateThumb + ".der";
                document.ContentType = "cert";

                container.Documents.Add(document);
            }
        }

        private async Task<Stream> GetCertInfoAsync(SocFundDirectionInfo directionInfo)
        {
            var bytes = await _certRepo.FindContentByThumb(directionInfo.SocFundDirections.CertificateThumb);
            // A thumbprint with no stored content raises an exception instead of producing an
            // empty certificate document. The exception propagates out of AddCertificateInfoAsync,
            // so the document is never added.
            return bytes is not null
                ? new MemoryStream(bytes)
                : throw new Exception("Не найден контент сертификата");
        }
    }
}
