/*
 * Produces the description XML for a social-fund EFS report transaction. GenerateXmlDoc maps each
 * entry of the EFS support description into a ReportDescription, turning empty strings into null.
 * It translates the period code through the dictionary service for the PFR department, and turns
 * the correction type into readable text according to the form code (KND). It then wraps the
 * single pack in a SocFundDescriptionDesc with the send date, Rns and product version.
 * GenerateDescFileInfo names the document Описание.xml and gives it a fresh identifier on each
 * call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Common.Interfaces.MkDictionary;
using Config.Interfaces;
using EdoHandler.Regulations.Models.DescGenerator;
using EdoHandler.Regulations.Models.DescGenerator.Department.SocFund.Efs;
using EdoHandler.Regulations.Models.DescGenerator.Department.SocFund.Efs.Xml;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments;
using ZalneTro.Departments.PFR.DocFlow.ReportEfs;

namespace EdoHandler.Regulations.Handlers.DescGenerator.SocFund
{
    internal class EfsDescGenerator : BaseDescGeneratorTransaction
    {
        /// <summary>
        /// Maps a KND code to the function that turns a numeric correction type into text. Only the
        /// two listed codes get a text; any other code gives null.
        /// </summary>
        private readonly IDictionary<string, Func<string, string>> _actionMap;
        private readonly IMkDictionaryEx _mkDictionaryEx;


        public EfsDescGenerator(ITempManager tempManager,
                                IMkDictionaryEx mkDictionaryEx,
                                IXmlWithCacheSerializer withCacheSerializer,
                                ILogger<BaseDescGeneratorTransaction> logger,
                                IDocumentFactory documentFactory,
                                IWebAppConfig webAppConfig,
                                IArchiveFactory archiveFactory) :
            base(tempManager, withCacheSerializer, logger, documentFactory, webAppConfig, archiveFactory)
        {
            _actionMap = new Dictionary<string, Func<string, string>>()
            {
                { "EFS_SZV-STAG", SzvStagDescription },
                { "EFS_SZP", SzpDescription }
            };
            _mkDictionaryEx = mkDictionaryEx;
        }


        /// <inheritdoc />
        public override ZalneTro.Abstractions.Abstract.TransactionType SupportTransactionType => TransactionType.ReportEfs;

        /// <inheritdoc />
        public override ZalneTro.Abstractions.Abstract.DocumentType SupportDocumentType => DocumentType.Description;

        /// <inheritdoc />
        public override async Task<IDocumentWithContent> GenerateDescFileInfo(CommonDescFileInfo descFileInfo)
        {
            var descDoc = await GetDefaultDocAsync(descFileInfo);

            descDoc.OriginalFileName = "Описание.xml";
            descDoc.ContentType = "xml";
            // The "N" format gives 32 hex digits without hyphens. A new value is made per call, so
            // two generations for the same input get different IdDoc values.
            descDoc.IdDoc = Guid.NewGuid().ToString("N");
            
            return descDoc;
        }

        /// <summary>
        /// Normalizes empty strings to null so that empty and missing values are treated alike in
        /// the model.
        /// </summary>
        private string ValueOrNull(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return value;
        }

        /// <inheritdoc />
        protected override Stream GenerateXmlDoc(CommonDescFileInfo commonInfo)
        {
            var efsReportDescription = GetSupportDescription<EfsReportSupportDesc>(commonInfo.SupportInfo);

            
            var packDescription = new EdoHandler.Regulations.Models.DescGenerator.Department.SocFund.Efs.Xml.PackDescription
            {
                DocId                  = efsReportDescription.IdDocument,
                FileName = efsReportDescription.Filename,
                PackDescriptions = efsReportDescription.EfsReportDesc.ConvertAll(q => new ReportDescription()
                    {
                        FormShortName     = q.ShortName,
                        SubSection        = ValueOrNull(q.SubSection),
                        Section           = ValueOrNull(q.Section),
                        CorrectionType    = ValueOrNull(q.CorrectionType),
                        Period            = ValueOrNull(GetReadablePeriod(q.Period, q.Knd)),
                        Year              = ValueOrNull(q.Year),
                        TypeDescription   = ValueOrNull(GetTypeDescription(q.CorrectionType, q.Knd)),
                    })
            };
            
            
            var report = new SocFundDescriptionDesc
            {
                ReferentVersProg = _webAppConfig.ProductInfo.CommonDesc,
                SendDateTime     = efsReportDescription.SendDate.ToString("yyyy-MM-ddTHH:mm:ss"),
                Rns              = efsReportDescription.Rns,
                PackDescriptions = new List<EdoHandler.Regulations.Models.DescGenerator.Department.SocFund.Efs.Xml.PackDescription> { packDescription }
            };

            return SerializeXml(report);
        }

        private string GetTypeDescription(string type, string knd)
        {
            // knd must not be null, as Dictionary rejects null keys. A code that is not in the map
            // gives null.
            if (!_actionMap.ContainsKey(knd))
            {
                return null;
            }
            return _actionMap[knd](type);
        }

        private string SzvStagDescription(string value)
        {
            // Trace for EFS_SZV-STAG: "3" parses to 3 and yields "корректирующая". A non-numeric
            // or out-of-range value gives null.
            if (int.TryParse(value, out var result))
            {
                return result switch
                {
                    1 => "исходная",
                    2 => "назначение пенсии",
                    3 => "корректирующая",
                    4 => "отменяющая",
                    _ => null,
                };
            }

            return null;
        }

        private string SzpDescription(string value)
        {
            // The same codes mean different things per form: 2 is "назначение пенсии" for SZV-STAG
            // but "корректирующая" here.
            if (int.TryParse(value, out var result))
            {
                return result switch
                {
                    1 => "исходная",
                    2 => "корректирующая",
                    3 => "отменяющая",
                    _ => null,
                };
            }

            return null;
        }

        private string GetReadablePeriod(string period, string knd)
        {
            // An empty or null period skips the lookup. Otherwise the code is resolved through the
            // dictionary service together with the PFR department and the KND.
            if (string.IsNullOrEmpty(period))
            {
                return null;
            }
            return _mkDictionaryEx.GetValue((ZalneTro.Abstractions.Abstract.DepartmentType)DepartmentType.Pfr, period, knd);
        }
    }
}
