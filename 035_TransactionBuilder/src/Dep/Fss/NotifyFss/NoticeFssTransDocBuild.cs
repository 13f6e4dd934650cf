/*
 * Builds a transaction of document flow Fss_7 that confirms reading of messages from an earlier
 * transaction. Build derives the package description from the previous transaction. PrepareDocInf
 * then reads the UUIDs and RNS registration number stored in that package's extra data. From these
 * it builds the signing data for the SOAP body and the documents requested in DocsTypeForCreate.
 * Document builders and their base data come from two enum-keyed factories, filled once in the
 * constructor from the injected collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Interfaces.Impl.Factories;
using Common.Interfaces.Interfaces.Factory;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
using FssXmlDecl.Pvso.PutMessageRequest;
using FssXmlDecl.ReadRequest;
using Helper.Static;
using Logger.Interfaces;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using TransactionBuilder.DocInfoFillers.Support;
using TransactionBuilder.Dto;
using TransactionBuilder.Interfaces;
using TransactionBuilder.Interfaces.Base;
using TransactionBuilder.Interfaces.Dto.AppendData;
using TransactionBuilder.Interfaces.Filler;
using TransactionBuilder.Support;
using XmlSerializerSupport = TransactionBuilder.Support.XmlSerializerSupport;

namespace TransactionBuilder.Dep.Fss.NotifyFss
{
    public class NoticeFssTransDocBuild : ITranDocBuilderForEdo<FssDocFlowType>
    {
        private readonly ILogger<NoticeFssTransDocBuild> _logger;
        private readonly ITransPackageDescBuilder _transPackageDescBuilder;
        private readonly IBaseFactoryForEnum<NotifyFssDocType, IDocBuilder<NotifyFssDocType>> _docBuilderFactory;
        private readonly IBaseFactoryForEnum<NotifyFssDocType, IBaseDataForDoc<NotifyFssDocType>> _docInfoData;
        private readonly ISoapDataFiller _signSoapDataFiller;

        public NoticeFssTransDocBuild(
            ILogger<NoticeFssTransDocBuild> logger
            , ITransPackageDescBuilder transPackageDescBuilder
            , IEnumerable<IDocBuilder<NotifyFssDocType>> docBuilders
            , IEnumerable<IBaseDataForDoc<NotifyFssDocType>> docInfoData
            , ISoapDataFiller signSoapData1)
        {
            _logger = logger;
            // The factories start empty and are filled by InitFactory. A document type with no
            // registered builder or base data can only fail later, at lookup time.
            _docBuilderFactory = new BaseFactoryForEnum<NotifyFssDocType, IDocBuilder<NotifyFssDocType>>();
            _docInfoData = new BaseFactoryForEnum<NotifyFssDocType, IBaseDataForDoc<NotifyFssDocType>>();
            _transPackageDescBuilder = transPackageDescBuilder;
            _signSoapDataFiller = signSoapData1;
            InitFactory(docBuilders, docInfoData);
        }

        /// <summary>
        /// Builders are keyed by TypeOf and base data by TypeForOperate, so each document type is
        /// paired with its builder and its base data through these two properties.
        /// </summary>
        private void InitFactory(IEnumerable<IDocBuilder<NotifyFssDocType>> docBuilders,
            IEnumerable<IBaseDataForDoc<NotifyFssDocType>> docInfoData)
        {
            foreach (var docBuilder in docBuilders)
            {
                _docBuilderFactory.AddInstance(docBuilder.TypeOf, docBuilder);
            }

            foreach (var docData in docInfoData)
            {
                _docInfoData.AddInstance(docData.TypeForOperate, docData);
            }
        }


        public FssDocFlowType TypeOfEdo => FssDocFlowType.Fss_7;

        /// <summary>
        /// Errors are logged and rethrown, so a failed build never returns a partly filled
        /// transaction.
        /// </summary>
        public ITransInfo Build(ITransBuildInfo buildInfo)
        {
            try
            {
                var transInfo = BaseDataBuilder.BuildBaseTransInfo(buildInfo);
                transInfo.PackageDesc = _transPackageDescBuilder.BuildPackageDescFromOlder<NotifyFssTransType>(buildInfo, out var prevTransInfo);
                PrepareDocInf(buildInfo, transInfo, prevTransInfo);
                return transInfo;
            }
            catch (Exception error)
            {
                _logger.LogError(error, "Ошибка при попытке создания новой транзакции");
                throw;
            }
        }

        private void PrepareDocInf(ITransBuildInfo transBuildInf, ITransInfo transInfo, ITransInfo prevTransInfo)
        {
            // Every "uuid" value of the previous package is passed on. Only the first "rnsRegNum"
            // value is used, and it is null when that list is empty.
            var supportDocInfo = new ConfirmReadSupportData()
            {
                Uuids = prevTransInfo.PackageDesc.CommonPackageExtrData["uuid"],
                Rns = prevTransInfo.PackageDesc.CommonPackageExtrData["rnsRegNum"].FirstOrDefault()
            };
            // Example: an RNS of "123" gives a body id of "RNS_123". A null RNS gives just "RNS_".
            supportDocInfo.BodyId = "RNS_" + supportDocInfo.Rns;
            // The signing data names the same body id that the document builder puts on the
            // envelope body, with the RNS as the only entry in the list.
            transInfo.InputTransInfo.CryptoInfo.DataForSignSoap = SoapDataFillerSup.BuildSoapSignData(_signSoapDataFiller, transBuildInf.InputTransInfo.CryptoInfo.DataAboutActor, supportDocInfo.BodyId, 
                new List<string>(1)
                {
                    supportDocInfo.Rns
                });

            // Each requested DocType is cast to NotifyFssDocType and used to pick both a builder
            // and its base data. All documents share one support-data object. No docsTypeForCreate
            // is passed on.
            var docList = transBuildInf.DocsTypeForCreate.Select(docsTypeForCreate => _docBuilderFactory.GetInstance((NotifyFssDocType)docsTypeForCreate.DocType).GetFullDocInfo(supportDocInfo,
                _docInfoData.GetInstance((NotifyFssDocType)docsTypeForCreate.DocType), null)).ToList();

            transInfo.PackageDesc.PackageDocs = docList;
        }

    }
}
