/*
 * Prepares ReqMesFss request-message transactions by unzipping every compressed document into
 * storage; uncompressed documents are skipped entirely, file name included.
 */
namespace UnpackContainer.Department.Fss.Edo.ReqMesFss.DocPreparator {
    using System;
    using CommonModule.Interfaces.MsgInterfaces;
    using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
    using CommonModule.Reglament.Department.Fss.Edo.ReqMesFss;
    using Logger.Interfaces;
    using UnpackContainer.Interfaces.Specials;
    using UnpackContainer.Interfaces.Support;

    public class PrepTransRequestMessageFss : IPrepareTrans<ReqMesFssTransType> {
        private readonly ILogger<PrepTransRequestMessageFss> _logger;
        private readonly IUnpackSupport _unpackSupport;

        public PrepTransRequestMessageFss(ILogger<PrepTransRequestMessageFss> logger, IUnpackSupport unpackSupport) {
            _logger = logger;
            _unpackSupport = unpackSupport;
        }

        public ReqMesFssTransType TypeOfTrans => ReqMesFssTransType.RequestMessageFsTransType;

        public void PrepareTransInfo(ITransInfo transInfo) {
            try {
                // An error from any document is logged once and rethrown, and documents before it
                // stay already processed.
                foreach (var docInfo in transInfo.PackageDesc.PackageDocs) {
                    if (!docInfo.IsCompressed) continue;

                    // The name is normalised before unzipping because the unpack call receives it.
                    docInfo.OriginalFileName = _unpackSupport.ConfirmFileName(docInfo.OriginalFileName,
                        docInfo.DocType, ".xml");

                    // One stored content object is assigned as both the original and the unpacked
                    // content.
                    docInfo.OriginalContent = docInfo.UnpactedSourceContent =
                        _unpackSupport.UnpackAndSaveDataFromZip(docInfo.DocSourceContent, docInfo.OriginalFileName);
                }
            }
            catch (Exception ex) {
                _logger.LogError(ex, "Ошибка при распаковке данных о транзакции ЗапросСообщенияФСС");
                throw;
            }
        }
    }
}
