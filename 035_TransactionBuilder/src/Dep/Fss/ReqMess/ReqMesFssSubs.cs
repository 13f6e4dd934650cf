/*
 * Builds a transaction of document flow Fss_8 that resends a document from an earlier transaction.
 * Build derives the new package description from the previous one. PrepareDoc takes the first
 * document of the earlier package, resets its source content and crypto settings, and appends it
 * to the new package. It then builds the SOAP signing data from two values. The body id comes from
 * deserializing the document's stored original content. The RNS number comes from the earlier
 * package's extra data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament;
using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.Department.Fss.Edo.ReqMesFss;
using FileProvider.Interfaces;
using FssXmlDecl.ReqMes;
using Helper.Static;
using Helper.Static.Serialization;
using Logger.Interfaces;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using TransactionBuilder.DocInfoFillers.Support;
using TransactionBuilder.Interfaces;
using TransactionBuilder.Interfaces.Filler;
using TransactionBuilder.Support;

namespace TransactionBuilder.Dep.Fss.ReqMess
{
    public class ReqMesFssSubs : ITranDocBuilderForEdo<FssDocFlowType>
    {
        private readonly ILogger<ReqMesFssSubs> _logger;
        private readonly ITransPackageDescBuilder _transPackageDescBuilder;
        private readonly IFileProvider _fileProvider;
        private readonly ISoapDataFiller _signSoapDataFiller;

        public ReqMesFssSubs(ITransPackageDescBuilder transPackageDescBuilder
            , ILogger<ReqMesFssSubs> logger
            , IFileProvider fileProvider
            , ISoapDataFiller signSoapDataFiller)
        {
            _transPackageDescBuilder = transPackageDescBuilder;
            _logger = logger;
            _fileProvider = fileProvider;
            _signSoapDataFiller = signSoapDataFiller;
        }

        public FssDocFlowType TypeOfEdo => FssDocFlowType.Fss_8;

        /// <inheritdoc />
        public ITransInfo Build(ITransBuildInfo buildInfo)
        {
            try
            {
                var transInfoNew = BaseDataBuilder.BuildBaseTransInfo(buildInfo);

                transInfoNew.PackageDesc = _transPackageDescBuilder.BuildPackageDescFromOlder<ReqMesFssTransType>(buildInfo, out var prevTransInfo);
                PrepareDoc(transInfoNew, prevTransInfo, buildInfo);

                return transInfoNew;
            }
            catch (Exception error)
            {
                _logger.LogError(error, "Ошибка при создании 8 эдо!");
                throw;
            }
        }

        /// <summary>
        /// Fails when the previous package has no document list, or when that list is empty.
        /// </summary>
        private void PrepareDoc(ITransInfo transInfoNew, ITransInfo prevTransInfo, ITransBuildInfo transBuildInfo)
        {
            if (prevTransInfo.PackageDesc.PackageDocs == null)
                throw new Exception("Данных по документам предыдущей транзакции не найдено!");

            var docInfo = prevTransInfo.PackageDesc.PackageDocs.FirstOrDefault();
            if (docInfo == null)
                throw new Exception("Данных о документе не найдено!");

            // The same document object from the previous transaction is reused and changed in
            // place. Its source content is cleared, it is switched to a simple crypto operation,
            // and it is given a CAdES signature format.
            docInfo.DocSourceContent = null;
            docInfo.UnpactedSourceContent = null;
            docInfo.InternalCryptoType = CommonModule.Interfaces.Config.Enum.TypeOfInternalCryptoOperation.SimpleOperation;

            // An absent document list on the new package is replaced by an empty one. The document
            // can then be appended to whatever documents the package already holds.
            if (transInfoNew.PackageDesc.PackageDocs == null)
                transInfoNew.PackageDesc.PackageDocs = new List<IDoc>();

            var packageDocs = transInfoNew.PackageDesc.PackageDocs.ToList();
            docInfo.SignFormat = Common.Interfaces.Enums.SignFormat.Cades;
            packageDocs.Add(docInfo);
            transInfoNew.PackageDesc.PackageDocs = packageDocs;

            // The body id read from the stored envelope must match the id the signature refers to,
            // so it is taken from the content rather than rebuilt.
            var bodyId = FindBodyId(docInfo.OriginalContent);
            // Only the first RNS registration number is used. It becomes the only entry of the
            // list given to the signing data.
            var rnsNum = prevTransInfo.PackageDesc.CommonPackageExtrData["rnsRegNum"].FirstOrDefault();

            transInfoNew.InputTransInfo.CryptoInfo.DataForSignSoap = SoapDataFillerSup.BuildSoapSignData(_signSoapDataFiller, transBuildInfo.InputTransInfo.CryptoInfo.DataAboutActor, bodyId, new List<string>(1) { rnsNum });
        }

        /// <summary>
        /// Rewinds the stored stream when it can seek. It then decodes the bytes as windows-1251,
        /// deserializes them as a ReqMesEnvelope and returns the body's Id.
        /// </summary>
        private string FindBodyId(Common.Interfaces.Support.IContentInfo contentInfo)
        {
            using (var doc = _fileProvider.GetDocStream(contentInfo))
            {
                if (doc.CanSeek)
                    doc.Seek(0, System.IO.SeekOrigin.Begin);

                var resultNotice = XmlSerializationHelper.XmlDeserialize<ReqMesEnvelope>(System.Text.Encoding.GetEncoding("windows-1251").GetString(doc.ConvertStreamToByte()));

                // A null or empty body id cannot be signed, so it stops the build with an
                // exception.
                if (string.IsNullOrEmpty(resultNotice.Body.Id))
                    throw new Exception("Не удалось определить id блока для подписи!");

                return resultNotice.Body.Id;
            }
        }
    }
}
