/*
 * Adds description documents to an outgoing container. GenerateDescFileInfo hands common
 * description data to a generator chosen by transaction type. For ReportEfs packages only,
 * AddSecondDescriptionDocPfRSocFundOnlyNeedRefactoring reads operator details from
 * OperatorInfo.xml. It then takes representative details from the main dictionary and file names
 * from the container's report and certificate documents, and builds an Edpfr inventory object.
 * SerializeXml writes that object as windows-1251 XML with two prefixed namespaces, and the result
 * is appended to container.Documents as a PackageInventoryPFR document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Config.Interfaces;
using EdoHandler.MessageHandler.Interface.Factories.Preparer;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Preparer.ForRefact.Xml;
using EdoHandler.MessageHandler.Preparer.ForRefact.Xml.OperatorInfo;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Helper.Static.Common.Stream;
using MK.ResultAdapter;
using Microsoft.Extensions.Logging;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Strategy.Encrypt;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.Departments.PFR.DocFlow.ReportEfs;
using ZalneTro.Helpers.Abstractions.Choosers;
using static MK.ResultAdapter.Const.MkFlagsConst;
using static ZalneTro.Abstractions.Extensions.Regulations.TransactionTypeExtension;

namespace EdoHandler.MessageHandler.Preparer
{
    internal class DocumentDescriptionGeneratorAdapter : IDocumentDescriptionGeneratorAdapter
    {
        private readonly ICommonDescFileInfoGenerator _commonDescFileInfoGenerator;
        private readonly IDescFileInfoGeneratorFactory _descGeneratorFactories;
        private readonly ILogger<DocumentDescriptionGeneratorAdapter> _logger;
        private readonly IWebAppConfig _webAppConfig;
        private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;
        private readonly IDocumentFactory _documentFactory;
        private readonly ITempManager _tempManager;

        public DocumentDescriptionGeneratorAdapter(IDescFileInfoGeneratorFactory descGenFactories,
            ICommonDescFileInfoGenerator commonDescFileInfoGenerator, ILogger<DocumentDescriptionGeneratorAdapter> logger,
            IWebAppConfig webAppConfig, IXmlWithCacheSerializer xmlWithCacheSerializer, 
            IDocumentFactory documentFactory, ITempManager tempManager)
        {
            _descGeneratorFactories = descGenFactories;
            _commonDescFileInfoGenerator = commonDescFileInfoGenerator;
            _logger = logger;
            _webAppConfig = webAppConfig;
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
            _documentFactory = documentFactory;
            _tempManager = tempManager;
        }

        /// <summary>
        /// The factory picks a generator by the package's transaction type. The common generator
        /// first turns the container and dictionary into the shared input that this generator
        /// consumes.
        /// </summary>
        public async Task<IDocumentWithContent> GenerateDescFileInfo(IContainer container, Dictionary mainDictionary)
        {
            var generator = _descGeneratorFactories.GetGenerator(container.Package.TransactionType);
            return await generator.GenerateDescFileInfo(_commonDescFileInfoGenerator.Get(container, mainDictionary));
        }

        public async Task AddSecondDescriptionDocPfRSocFundOnlyNeedRefactoring(IContainer container, Dictionary mainDictionary,
            DirectionInfo directionInfo)
        {
            // Only ReportEfs packages get the second description; every other type returns without
            // touching the container.
            if (container.Package.TransactionType != TransactionType.ReportEfs)
            {
                _logger.LogInformation("Это не ЕФС, второе описание не добавляем");
                return;
            }

            // OperatorInfo.xml sits under the configured reference root. FileShare.Read lets other
            // readers open it at the same time, and this stream stays open until the new document
            // has been added.
            await using (var s = new FileStream(Path.Combine(_webAppConfig.FoldersSettings.PathToRootRefDir, "OperatorInfo.xml"),
                FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var pfrOperatorXml =
                    _xmlWithCacheSerializer.DeserializeToObject<OperatorInfo.PFROperator>(s);
                // A null deserialization result stops the method with an exception before any
                // document is created.
                if (pfrOperatorXml == null)
                {
                    throw new Exception("Не найден файл OperatorInfo.xml");
                }

                var document = _documentFactory.CreateWithContent(DocumentType.PackageInventoryPFR);

                // Format N gives 32 hex digits with no hyphens.
                document.IdDoc = Guid.NewGuid().ToString("N");
                document.ContentType = "xml";
                // CastObject runs for every direction, so a ConcreteDirection that is not
                // SocFundDirectionInfo throws NotSupportedException even when the representative
                // branch would not use its Rns.
                var socFundInfo = CastObject(directionInfo);
                // For a representative, the registration number comes from the dictionary's FcRns
                // entry; otherwise the soc fund direction's Rns is used.
                var regnum = directionInfo.Representative ? mainDictionary.FirstOrDefaultTx(FcRns) : socFundInfo.Rns;
                // The name carries the full number, then its first seven characters without
                // dashes, the current date and a new GUID. For 087-123-456789 the middle part is
                // 087123, and Substring needs at least seven characters.
                document.OriginalFileName =
                    $"ПФР_{regnum}_{regnum.Substring(0, 7).Replace("-", string.Empty)}_ОСП_{DateTime.Now:yyyyMMdd}_{Guid.NewGuid()}.xml";

                // FirstOrDefault keeps only the first ReportEfs document and the first
                // EncryptionCertificate document if the container holds several.
                var efs1 = container.Documents.FirstOrDefault(q => q.DocumentType == DocumentType.ReportEfs);
                var signPackage = container.Documents.FirstOrDefault(q => q.DocumentType == DocumentType.EncryptionCertificate);
                var ispolnitel = new Representative
                {
                    RegNumber = mainDictionary.FirstOrDefaultTxNullable(FcRns),
                    Inn = mainDictionary.FirstOrDefaultTxNullable(Inn),
                };
                // в УТ Представитель является ИП и заполняется, как ФизЛицо!
                if (ispolnitel.Inn.Length == 12)
                {
                    // A 12-character INN gives the representative a Fio built from the chief's
                    // first name, surname and patronymic; any other length fills ShortName and Kpp
                    // instead.
                    var name = new Fio
                    {
                        FirstName = mainDictionary.FirstOrDefaultTxNullable(ChiefName),
                        LastName = mainDictionary.FirstOrDefaultTxNullable(ChiefSurname),
                        Patronymic = mainDictionary.FirstOrDefaultTxNullable(ChiefPatronymic),
                    };
                    ispolnitel.Fio = name;
                }
                else
                {
                    ispolnitel.ShortName = mainDictionary.FirstOrDefaultTxNullable(OrgName);
                    ispolnitel.Kpp = mainDictionary.FirstOrDefaultTxNullable(Kpp);
                }

                // The listed name follows the form the report takes in the package: a
                // gzip-archived r.xml becomes r.xml.gz, and with an encrypting strategy
                // r.xml.gz.enc.
                var efsName = efs1.OriginalFileName;
                if (efs1.DocumentType.ArchiveType == ArchiveType.Gzip)
                {
                    efsName += ".gz";
                }

                // The suffix is added only when the transaction type has an encrypt strategy for
                // this document type and that strategy is not NoEncryption.
                if (container.Package.TransactionType.TryGetEncryptStrategy(efs1.DocumentType, out var encryptStragegy) &&
                    encryptStragegy.Type != EncryptionType.NoEncryption)
                {
                    efsName += ".enc";
                }

                // ServiceInformation.Guid puts hyphens back into DocFlowId. Regex.Split returns
                // the five captured groups plus empty strings, which are dropped, so
                // 0123456789abcdef0123456789abcdef becomes 01234567-89ab-cdef-0123-456789abcdef. A
                // DocFlowId the pattern does not match comes back unchanged.
                var file = new Edpfr
                {
                    Osp = new Osp
                    {
                        Operator = new PackageInventoryOperator
                        {
                            RegNumber = pfrOperatorXml.regNumber,
                            ShortName = pfrOperatorXml.NameShort
                        },
                        Document = new PackageInventoryDocument
                        {
                            Code = "ЕФС-1",
                            FileType = "application/xml",
                            Compressed = efs1.DocumentType.ArchiveType == ArchiveType.Gzip ? "1" : "0",
                            FileName = efsName ?? "", 
                        },
                        Encrypted = "1",
                        Representative = ispolnitel,
                        FileCert = signPackage.OriginalFileName,
                    },
                    ServiceInformation = new ServiceInformation
                    {
                        DataTime = $"{DateTime.Now:yyyy-MM-ddTHH:mm:ss}",
                        Guid = string.Join("-", new Regex("(.{8})(.{4})(.{4})(.{4})(.{12})").Split(container.Package.DocFlowId)
                            .Where(r => !string.IsNullOrEmpty(r)))
                    }
                };

                // The two entries register УТ2 and АФ4 as namespace prefixes for the serializer.
                var stream = SerializeXml(file, new Dictionary<string, string>()
                {
                    {"УТ2", "http://пф.рф/УТ/2017-08-21"},
                    {"АФ4", "http://пф.рф/АФ/2017-08-21"}
                });
                await using (stream)
                {
                    // The serialized stream is disposed when this block ends, so its bytes are
                    // copied into a fresh temp stream that the document keeps. Rewinding first
                    // makes the copy start at the first byte rather than at the position left
                    // after writing.
                    document.Content = _tempManager.CreateStream();
                    
                    stream.SeekToBeginIfCan();
                    await stream.CopyToAsync(document.Content);

                    // The document joins the container only after its content is fully copied.
                    container.Documents.Add(document);
                }
            }
        }

        private Stream SerializeXml<T>(T descFile, Dictionary<string, string> namespases = null)
        {
            var xmlNameSpace = new System.Xml.Serialization.XmlSerializerNamespaces();
            // With no namespaces, an empty prefix mapped to an empty namespace stops XmlSerializer
            // from adding its default xsi and xsd declarations. Otherwise each key becomes the
            // prefix for its namespace URI.
            if (namespases == null || !namespases.Any())
            {
                xmlNameSpace.Add("", "");
            }
            else
            {
                foreach (var ns in namespases)
                {
                    xmlNameSpace.Add(ns.Key, ns.Value);
                }
            }

            return _xmlWithCacheSerializer.SerializeXml(descFile, Encoding.GetEncoding("windows-1251"), xmlNameSpace);
        }

        /// <summary>
        /// Returns ConcreteDirection as SocFundDirectionInfo and throws NotSupportedException when
        /// it is null or of any other type, so callers never receive null.
        /// </summary>
        public static SocFundDirectionInfo CastObject(DirectionInfo info)
        {
            var socFundCertInfo = info.ConcreteDirection as SocFundDirectionInfo;
            if (socFundCertInfo == null)
            {
                throw new NotSupportedException("Неподдерживаемый тип данных, ожидался SocFundDirectionInfo");
            }

            return socFundCertInfo;
        }
    }
}
