/*
 * Holds one package with its document list and moves it between an archive stream and in-memory
 * document content. Initialize must supply a package processor before Department, name generation,
 * LoadAsync or SaveAsAsync are used, because each of them goes through that processor. LoadAsync
 * marks the container as Existing and lets the processor fill Package and Documents. Unpack and
 * the UnpackAndDecrypt overloads then rewrite each document's Content in place and clear its
 * compression and encryption flags. ContainerName returns the loaded name or, for a New container,
 * a generated one that is cached on first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Exceptions;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Abstractions.Strategy.Encrypt;
using ZalneTro.Departments;
using ZalneTro.Managers.Fss;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Containers
{
    internal class Container : IContainer
    {
        private readonly ILogger<Container> _logger;
        private readonly IArchiveFactory _archiveFactory;
        private readonly IDocumentContentManager _documentContentManager;
        /// <summary>
        /// Set only by Initialize; Department and the save and load paths dereference it, so
        /// Initialize has to run first.
        /// </summary>
        private IPackageProcessorWithContent _packageProcessor;
        /// <summary>
        /// Filled either by LoadAsync or lazily by the ContainerName getter.
        /// </summary>
        private string _containerName;
        private readonly IDecryptManager _decryptManager;
        private readonly IFssPkcs7Decryptor _fssPkcs7Decryptor;

        /// <summary>
        /// Starts empty and is filled in place by the package processor during LoadAsync.
        /// </summary>
        public IList<IDocumentWithContent> Documents { get; } = new List<IDocumentWithContent>();

        public Container(ILogger<Container> logger,
            IPackageFactory packageFactory,
            IArchiveFactory archiveFactory,
            IDocumentContentManager documentContentManager,
            IDecryptManager decryptManager,
            IFssPkcs7Decryptor fssPkcs7Decryptor)
        {
            _logger = logger;
            _archiveFactory = archiveFactory;
            _documentContentManager = documentContentManager;
            _decryptManager = decryptManager;
            _fssPkcs7Decryptor = fssPkcs7Decryptor;

            // Each container gets its own package at construction, so Package is never reassigned
            // and exists before Initialize or LoadAsync.
            Package = packageFactory.Create();
        }

        public DepartmentType Department => _packageProcessor.Department;

        /// <summary>
        /// Only LoadAsync changes this, setting it to Existing; otherwise it keeps the enum's
        /// default value.
        /// </summary>
        public ContainerSource ContainerSource { get; private set; }

        public string ContainerName
        {
            get
            {
                // Generated at most once: the first read for a New container stores the name, so
                // later reads return the same name with the same GUID.
                if (string.IsNullOrEmpty(_containerName))
                {
                    // нельзя в существующем контейнере вычислить имя!!!
                    if (ContainerSource != ContainerSource.New)
                    {
                        throw new ContainerException("У существующего загруженного контейнера должно присутствовать имя, но его нет!!");
                    }

                    _containerName = GenerateFileName();
                }

                return _containerName;
            }
        }

        public IPackage Package { get; }

        public void Initialize(IPackageProcessorWithContent packageProcessor)
        {
            _packageProcessor = packageProcessor;
        }

        /// <summary>
        /// Errors are logged and rethrown.
        /// </summary>
        public async Task SaveAsAsync(System.IO.Stream outStream)
        {
            try
            {
                // Save passes false to the archive factory, whereas ContainerLoader passes true
                // when reading. The archive manager is disposed when the try block exits, after
                // Save has finished writing.
                await using var archiveManager = await _archiveFactory.Create(outStream, false);

                await _packageProcessor.Save(Package, Documents, archiveManager);
            }
            catch (Exception exc)
            {
                _logger.LogError(exc, "Ошибка при сохранении архива!");
                throw;
            }
        }

        public async Task LoadAsync(string containerName, IArchiveManager archiveManager, System.Xml.XmlReader packageDescReader)
        {
            // Name and source are set before loading; if containerName is null or empty, later
            // reads of ContainerName throw ContainerException because the source is already
            // Existing.
            _containerName = containerName;

            ContainerSource = ContainerSource.Existing;

            await _packageProcessor.Load(packageDescReader, Package, Documents, archiveManager);
        }

        public async Task Unpack(LoadContainerDirection direction)
        {
            try
            {
                foreach (var document in Documents)
                {
                    // A set flag counts as encrypted without further checks; otherwise
                    // DocEncrypted decides, and for FSS it may inspect the content. The first
                    // encrypted document aborts the loop, so documents before it stay unpacked.
                    var encrypt = document.IsDocEncrypted ? true : await DocEncrypted(document, direction);

                    if (encrypt)
                    {
                        // тут нельзя распаковывать, тип транзакции может быть неопознан!!
                        // просто выдаем информацию о шифровании!
                        throw new ContainerEncryptedException(ContainerName);
                    }

                    // Content-less documents are only marked uncompressed. Compressed content is
                    // replaced by its unpacked stream and the flag cleared, so repeating the call
                    // does not unpack twice. Encryption flags are left untouched here.
                    if (document.Content == null)
                    {
                        document.IsDocCompress = false;
                    }
                    else if (document.IsDocCompress)
                    {
                        document.Content = await _documentContentManager.UnpackDocument(document);
                        document.IsDocCompress = false;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "При распаковке контейнера произошла ошибка!");
                throw;
            }
        }

        /// <summary>
        /// When direction is Out, documents are only unpacked, with Unpack's encryption check. Any
        /// other direction decrypts and unpacks each document, in an order that depends on the
        /// department. ContainerLoader calls this with null certificates.
        /// </summary>
        public async Task UnpackAndDecrypt(IList<X509Certificate2Tx> decryptCerts, LoadContainerDirection direction)
        {
            if (direction == LoadContainerDirection.Out)
            {
                await Unpack(direction);
                return;
            }

            foreach (var document in Documents)
            {
                // Nothing to process, so both flags are cleared and the document is skipped.
                if (document.Content == null)
                {
                    document.IsDocEncrypted = false;
                    document.IsDocCompress = false;
                    continue;
                }

                // The order matters: departments other than FSS decrypt first and unpack the
                // result, while the FSS branch unpacks first and decrypts afterwards.
                if (Department != Departments.DepartmentType.Fss)
                {
                    // дешифруем!
                    document.Content = _decryptManager.DecryptDocument(Package.TransactionType, document, decryptCerts);
                    // распаковываем
                    document.Content = await _documentContentManager.UnpackDocument(document);
                }
                else
                {
                    // Direction is not Out at this point, so DocEncrypted can take its
                    // incoming-direction branches, including content sniffing for PKCS#7
                    // strategies.
                    document.IsDocEncrypted = document.IsDocEncrypted ? true : await DocEncrypted(document, direction);

                    // An outgoing transaction type whose encrypt strategy for this document is a
                    // PKCS#7 type gets its payload extracted directly. A non-null stream becomes
                    // the content and continue skips the unpack and decrypt steps. A null result
                    // falls through to the general path.
                    if (Package.TransactionType.IsOut &&
                        Package.TransactionType.TryGetEncryptStrategy(document.DocumentType, out var encryptStrategy))
                    {
                        if (encryptStrategy.Type == EncryptionType.BDO_A_PKCS7_GOST2012_256 ||
                            encryptStrategy.Type == EncryptionType.BDO_A_PKCS7_RSA2048)
                        {
                            if (document.IsDocEncrypted)
                            {
                                var pkcs7Stream = await _fssPkcs7Decryptor.ExtractPkcs7Content(document);

                                if (pkcs7Stream != null)
                                {
                                    document.Content = pkcs7Stream;
                                    document.IsDocEncrypted = false;
                                    document.IsDocCompress = false;
                                    continue;
                                }
                            }
                        }
                    }
                    // распаковываем
                    document.Content = await _documentContentManager.UnpackDocument(document);
                    // дешифруем!
                    document.Content = _decryptManager.DecryptDocument(Package.TransactionType, document, decryptCerts);
                }

                // Both flags are cleared after processing, so later calls treat the content as
                // plain.
                document.IsDocEncrypted = false;
                document.IsDocCompress = false;
            }
        }

        /// <summary>
        /// Delegates each document to UnpackAndDecryptDoc; the first failure is logged and
        /// rethrown, and documents already handled keep their rewritten content.
        /// </summary>
        public async Task UnpackAndDecrypt()
        {
            try
            {
                foreach (var document in Documents)
                {
                    await UnpackAndDecryptDoc(document);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "При расшифровке/распаковке контейнера произошла ошибка!");
                throw;
            }
        }

        /// <summary>
        /// Builds prefix_sender_receiver_guid_flow_transaction, where the GUID is 32 hex digits
        /// without hyphens and the codes are zero-padded to two digits. With flow code 5 and
        /// transaction code 3 the tail is _05_03.zip. For FNS the smallest document type code is
        /// appended, so documents with codes 7 and 2 give _05_03_02.zip.
        /// </summary>
        protected virtual string GenerateFileName()
        {
            // проверяем на null департамент, тип транзакции и тип док. потока
            CheckInternalField();

            var packageDescriptionPart = $"{Department.PackageNamePrefix}_{Package.Sender.Id}_{Package.Receiver.Id}_{Guid.NewGuid():N}_" +
                $"{Package.DocFlowType.Value.Code:00}_{Package.TransactionType.Value.Code:00}";

            if (Department == Departments.DepartmentType.Fns)
            {
                return $"{packageDescriptionPart}_{Documents.Min(q => q.DocumentType.GetCode()):00}" + ".zip";
            }

            return $"{packageDescriptionPart}" + ".zip";
        }

        /// <summary>
        /// Throws ContainerException when Department is null, before any part of the name is built
        /// from it.
        /// </summary>
        protected void CheckInternalField()
        {
            if (Department == null)
            {
                throw new ContainerException("Не установлен департамент для контейнера!");
            }
        }

        private async Task UnpackAndDecryptDoc(IDocumentWithContent document)
        {
            // Content is only rewritten when present and either flag is set; GetDocumentContent
            // receives the transaction type so it can do both steps. Flags are cleared in every
            // case.
            if (document.Content != null && (document.IsDocEncrypted || document.IsDocCompress))
            {
                document.Content = await _documentContentManager.GetDocumentContent(Package.TransactionType, document);
            }

            document.IsDocCompress = false;
            document.IsDocEncrypted = false;
        }

        /// <summary>
        /// Outside FSS this just returns the document's own flag. In FSS the confirmation flow also
        /// uses the flag. Other flows consult the decrypt strategy for the document type: no
        /// strategy or None gives false, PKCS#7 types sniff the content only when direction is In,
        /// and any other type returns true only for In.
        /// </summary>
        private async Task<bool> DocEncrypted(IDocumentWithContent document, LoadContainerDirection direction)
        {
            // если в нутри контейнер нет можем получить только так + только при распаковке входящих!
            if (Department == Departments.DepartmentType.Fss)
            {
                // распаковываем подтвержденние основных экономических кодов!
                if (Package.DocFlowType == Departments.FSS.DocFlow.DocFlowType.ConfirmationOfTheMainEconomicActivity)
                {
                    return document.IsDocEncrypted;
                }

                if (Package.TransactionType.TryGetDecryptStrategy(document.DocumentType, out var decryptStrategy))
                {
                    if (decryptStrategy.Type != EncryptionType.None)
                    {
                        switch (decryptStrategy.Type)
                        {
                            case EncryptionType.BDO_A_PKCS7_GOST2012_256:
                            case EncryptionType.BDO_A_PKCS7_RSA2048:
                            {
                                if (direction == LoadContainerDirection.In)
                                {
                                    return await CrutchSoapEncrypted(document);
                                }
                                else
                                {
                                    return direction == LoadContainerDirection.In;
                                }
                            }
                            default:
                                return direction == LoadContainerDirection.In;
                        }
                    }
                }

                return false;
            }

            return document.IsDocEncrypted;
        }

        /// <summary>
        /// Decides encryption by unpacking the content into a separate stream, reading it as text
        /// and looking for EncryptedData, ignoring case. The original Content is rewound before and
        /// after, so later steps read it from the start. Any exception is logged at Information
        /// level and treated as not encrypted.
        /// </summary>
        private async Task<bool> CrutchSoapEncrypted(IDocumentWithContent document)
        {
            if (document.Content == null)
            {
                return false;
            }

            try
            {
                document.Content.SeekToBeginIfCan();

                string decompressedContent;

                using (var docContentDecompress = await _documentContentManager.UnpackDocumentNewStream(document))
                using (var sr = new System.IO.StreamReader(docContentDecompress))
                {
                    decompressedContent = await sr.ReadToEndAsync();
                }

                document.Content.SeekToBeginIfCan();

                if (!string.IsNullOrEmpty(decompressedContent) &&
                    decompressedContent.Contains("EncryptedData", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                _logger.LogInformation(e, $"Ошибка при определении, зашифрована ли транзакция {Package.TransactionType.Name}!");
            }

            return false;
        }
    }
}
