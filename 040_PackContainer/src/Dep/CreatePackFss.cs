/*
 * Builds the outbound zip container for the FSS exchange category. Each package document and each
 * of its signatures is copied into a temporary folder under a fresh random .bin name. A
 * packageDescription.xml is then written that lists those names together with the sender,
 * receiver, flow and transaction data. The folder is zipped, the zip is saved through the file
 * provider, and the stored content is returned inside a TransBuildResult. The copy step must run
 * before the description is built, because the XML reads the OriginalFileName values that the copy
 * step writes onto the document and signature contents.
 */
namespace PackContainer.Dep
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;

    using Common.Interfaces.Enums;
    using Common.Interfaces.Support;
    using CommonModule.Interfaces.MsgInterfaces;
    using CommonModule.Interfaces.PackageDesc;
    using CommonModule.Interfaces.PackageDesc.DocDesc;

    using FileProvider.Interfaces;

    using Helper.Module.Interfaces;
    using Helper.Module.Interfaces.Support;

    using FssXmlDecl;

    using Logger.Interfaces;

    using MessageBroker.Messages.Dto;
    using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
    using MessageBroker.Messages.Dto.TransInfo;

    using PackContainer.Interfaces;

    using TempFldOperator.Interfaces;

    /// <summary>
    ///     Объект ответственный за создание пакетов для отправки в категорию обмена с ФСС!
    /// </summary>
    public class CreatePackFss : ICreatePackDep, ICreatePack
    {
        #region Fields

        /// <summary>
        ///     Логгирование!
        /// </summary>
        private readonly ILogger<CreatePackFss> _logger;

        /// <summary>
        ///     Провайдер файлов в хранилище!
        /// </summary>
        private readonly IFileProvider _fileProvider;

        /// <summary>
        ///     Объект для работы с zip контейнерами!
        /// </summary>
        private readonly IZipModuleOperator _zipModuleOperator;

        /// <summary>
        ///     Инстанс оператора для работы с временными файлами!
        /// </summary>
        private readonly ITempFldOperator _tempFolderOperator;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Инициализация класса создающего пакеты для отправки в категорию обмена ФСС
        /// </summary>
        /// <param name="logger">Логгирование работы класса</param>
        /// <param name="zipModuleOperator">Оператор для работы с zip контейнерами</param>
        /// <param name="fileProvider">Провайдер файлов в хранилище</param>
        /// <param name="tempFolderOperator">оператор для работы с временным хранилищем</param>
        public CreatePackFss(
            ILogger<CreatePackFss> logger,
            IZipModuleOperator zipModuleOperator,
            IFileProvider fileProvider,
            ITempFldOperator tempFolderOperator)
        {
            // Dependencies are stored as given, with no null checks, so a missing one fails only
            // when it is first used.
            this._logger = logger;
            this._zipModuleOperator = zipModuleOperator;
            this._fileProvider = fileProvider;
            this._tempFolderOperator = tempFolderOperator;
        }
        #endregion

        #region Interface Implementations

        /// <inheritdoc />
        public DepartmentType Department
        {
            get
            {
                // Packer registers this instance in its department factory under this value.
                return DepartmentType.Fss;
            }
        }

        /// <inheritdoc />
        public ITransBuildResult CreateTransResult(ITransInfo transForBuild)
        {
            // GetContainerName is evaluated here and again inside CreatePackageByTransInfo, and
            // each call draws a new Guid. As a result, NameOfContainer and the stored zip's
            // OriginalFileName share everything except the Guid part.
            try
            {
                return new TransBuildResult
                           {
                               DocFlowId = transForBuild.PackageDesc.DocFlowId,
                               Department = transForBuild.InputContainerInfo.DepartamentName,
                               DocFlowType = transForBuild.PackageDesc.DocCircType.TypeInCode,
                               MkDictionary = transForBuild.PackageDesc.CommonPackageExtrData,
                               NameOfContainer = GetContainerName(transForBuild),
                               TranType = transForBuild.PackageDesc.TransactionType.TypeInCode,
                               ResPackage = this.CreatePackageByTransInfo(transForBuild),
                               MsgId = transForBuild.InputContainerInfo.MsgId
                           };
            }
            catch (Exception e)
            {
                // The error is logged and rethrown with a bare throw, so the caller still gets the
                // original exception and stack trace.
                this._logger.LogError(e, "Ошибка при попытке создания выходного контейнера!");
                throw;
            }
        }

        /// <inheritdoc />
        public string GetContainerName(ITransInfo transInfo)
        {
            // For example, sender "111", recipient "222", DocCircType code "05" and
            // TransactionType code "01" give FSS_111_222_<32 hex digits>_05_01.zip. The N format
            // writes the Guid without hyphens, so every call returns a different name.
            return string.Format(
                "FSS_{0}_{1}_{2:N}_{3}_{4}.zip",
                transInfo.PackageDesc.Sender.Identifier,
                transInfo.PackageDesc.Recepient.Identifier,
                System.Guid.NewGuid(),
                transInfo.PackageDesc.DocCircType.TypeInCode,
                transInfo.PackageDesc.TransactionType.TypeInCode);
        }
        #endregion

        #region Methods

        private IContentInfo CreatePackageByTransInfo(ITransInfo transForBuild)
        {
            // The folder is deleted in the finally block whether packing succeeds or throws, so
            // its path is used only within this call.
            string tempContainer = this._tempFolderOperator.GetPathToEmptyTempFolder();
            try
            {
                // Documents go first because this step overwrites each content's OriginalFileName,
                // and the description written next reads those names.
                this.SaveDocToTempFolder(transForBuild.PackageDesc, tempContainer);
                this.SavePackageDescToTempFolder(transForBuild, tempContainer);

                // The zip is made from whatever the folder holds at this point: the document
                // files, the signature files and packageDescription.xml.
                using (IZipDescFile zipPackage = this._zipModuleOperator.CreateZipToStreamFromFolder(tempContainer, false))
                {
                    // The stored zip gets its own new InternalDocId. This Content object is what
                    // the caller receives as ResPackage.
                    Content content = new Content
                                          {
                                              FileExtention = ".zip",
                                              InternalDocId = Guid.NewGuid(),
                                              OriginalFileName = this.GetContainerName(transForBuild)
                                          };

                    // The zip is saved while its wrapper is still open, so SourceStream is read
                    // before it is disposed.
                    this._fileProvider.SaveDocToStorage(content, zipPackage.SourceStream);
                    return content;
                }
            }
            catch (Exception e)
            {
                this._logger.LogError(e, "Ошибка при создании");
                throw;
            }
            finally
            {
                // Deletion runs after the using block has disposed the zip, and it also runs when
                // any earlier step throws.
                this._tempFolderOperator.DeleteTempFolder(tempContainer);
            }  
        }

        private void SavePackageDescToTempFolder(ITransInfo transForBuild, string pathToTempFolder)
        {
            this._logger.LogInfo("Создаем описание пакета!");

            FssXmlPackageDescription fssXmlPackage = new FssXmlPackageDescription()
            {
                DocFlowId = transForBuild.PackageDesc.DocFlowId,
                DocFlowType = transForBuild.PackageDesc.DocCircType.Type,
                DocFlowTypeCode = transForBuild.PackageDesc.DocCircType.GetTypeInCodeLikeRegulation(),
                SenderType = new FssXmlDecl.PackageDescPart.SenderType
                                 {
                                     ActorId = transForBuild.PackageDesc.SenderType.Identifier,
                                     ActorType = transForBuild.PackageDesc.SenderType.Type
                                 },
                Sender =
                    new FssXmlDecl.PackageDescPart.PackageDescriptionActor
                        {
                            SubjectId = transForBuild.PackageDesc.Sender.Identifier,
                            SubjectType = transForBuild.PackageDesc.Sender.Type
                        },
                Receiver =
                    new FssXmlDecl.PackageDescPart.PackageReceiver
                        {
                            SubjectType =
                                transForBuild.PackageDesc.Recepient.Type,
                            SubjectId =
                                transForBuild.PackageDesc.Recepient.Identifier
                        },
                TransactionTypeName = transForBuild.PackageDesc.TransactionType.Type,
                TransactionCode = transForBuild.PackageDesc.TransactionType.GetTypeInCodeLikeRegulation()
            };

            // The documents array must be filled before serialization, because the serializer
            // writes the object as it stands at that moment.
            this.AppendDocInfoToFssXmlPackageDesc(transForBuild.PackageDesc.PackageDocs, fssXmlPackage);
            // The description is written with the windows-1251 code page under the fixed name
            // packageDescription.xml, next to the copied .bin files.
            using (XmlTextWriter textWriter = new XmlTextWriter(Path.Combine(pathToTempFolder, "packageDescription.xml"), System.Text.Encoding.GetEncoding("windows-1251")))
            {
                XmlWriterSettings outputFmtDescription = new XmlWriterSettings();
                // Indentation applies through the XmlWriter created from these settings, which
                // wraps the text writer.
                outputFmtDescription.Indent = true;

                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, outputFmtDescription))
                {
                    XmlSerializerNamespaces xmlNamesp = new XmlSerializerNamespaces();
                    // Adding an empty prefix and namespace stops XmlSerializer from emitting its
                    // default xsi and xsd namespace declarations on the root element.
                    xmlNamesp.Add("", "");

                    XmlSerializer xmlSer = new XmlSerializer(typeof(FssXmlPackageDescription));
                    xmlSer.Serialize(xmlWriter, fssXmlPackage, xmlNamesp);
                }
            }
        }

        /// <summary>
        /// This method changes the caller's objects: each document and signature content keeps the
        /// random name assigned here after the call returns.
        /// </summary>
        private void SaveDocToTempFolder(IPackageDesc packageDesc, string pathToTempFolder)
        {
            try
            {
                // If PackageDocs is null, the foreach throws; the exception is logged and rethrown
                // by the catch block.
                foreach (IDoc package in packageDesc.PackageDocs)
                {
                    package.DocSourceContent.OriginalFileName = string.Format("{0:N}.bin", Guid.NewGuid());
                    // The new .bin name is set before copying, because CopyContentToTempFolder
                    // uses it as the target file name.
                    this.CopyContentToTempFolder(package.DocSourceContent, pathToTempFolder);
                    this.SaveSignDocToTemp(package.SignDocs, pathToTempFolder);
                }
            }
            catch (Exception e)
            {
                this._logger.LogError(e, "Ошибка при копировании данных о документах в темповую папку для создания пакета!");
                throw;
            }
        }

        private void SaveSignDocToTemp(System.Collections.Generic.IEnumerable<ISignContent> signInfo, string pathToTempFolder)
        {
            // Documents without signatures are allowed; a null or empty sequence copies nothing.
            if (signInfo == null)
            {
                return;
            }

            foreach (ISignContent signContent in signInfo)
            {
                // Each signature gets its own random name. GetPackageSignatures later writes this
                // same name into the description.
                signContent.OriginalFileName = string.Format("{0:N}.bin", Guid.NewGuid());
                this.CopyContentToTempFolder(signContent, pathToTempFolder);
            }
        }

        private void CopyContentToTempFolder(IContent content, string pathToTempFolder)
        {
            using (Stream sourceStreamDoc = this._fileProvider.GetDocStream(content))
            {
                // OpenOrCreate does not truncate an existing file, so only the fresh Guid-based
                // names keep each target file new.
                using (FileStream fileStreamForContent = new FileStream(Path.Combine(pathToTempFolder, content.OriginalFileName), FileMode.OpenOrCreate, FileAccess.Write))
                {
                    // A non-seekable stream is copied from where it stands, and only a warning
                    // records it.
                    if (!sourceStreamDoc.CanSeek)
                    {
                        this._logger.LogWarn(string.Format("Для документа [{0}] нет возможности подвинуть каретку", content.OriginalFileName));
                    }

                    // A seekable stream is rewound so that the whole content is copied, even if
                    // the provider returned it positioned past the start.
                    if (sourceStreamDoc.CanSeek)
                    {
                        sourceStreamDoc.Seek(0, SeekOrigin.Begin);
                    }

                    sourceStreamDoc.CopyTo(fileStreamForContent);
                }
            }
        }

        private void AppendDocInfoToFssXmlPackageDesc(
            System.Collections.Generic.IEnumerable<IDoc> packageDoc, FssXmlPackageDescription fssXmlPackage)
        {
            try
            {
                // The sequence is turned into a list once, so the array size and the indexed loop
                // see the same documents in the same order.
                var packagesDocs = packageDoc.ToList();
                // An existing Documents array is kept as it is. It must then have at least as many
                // slots as there are documents, or the indexing below throws.
                if (fssXmlPackage.Documents == null)
                {
                    fssXmlPackage.Documents = new FssXmlDecl.PackageDescPart.DocPart.PackageDescriptionDocument[packagesDocs.Count];
                }

                for (int i = 0; i < packagesDocs.Count; i++)
                {
                    IDoc doc = packagesDocs[i];
                    // Content.FileName is the random .bin name from SaveDocToTempFolder, which is
                    // the entry inside the zip. InitialFileName keeps the document's own
                    // OriginalFileName. For example, report.xml copied as 3f2a...bin produces
                    // FileName 3f2a...bin and InitialFileName report.xml.
                    fssXmlPackage.Documents[i] = new FssXmlDecl.PackageDescPart.DocPart.PackageDescriptionDocument
                                                     {
                                                         Content =
                                                             new FssXmlDecl.PackageDescPart.DocPart.PackageDocumentContent
                                                                 {
                                                                     FileName =
                                                                         doc.DocSourceContent.OriginalFileName
                                                                 },
                                                         ContentType = doc.ContentType,
                                                         IsCompressed = doc.IsCompressed,
                                                         IsEncrypted = doc.IsEncrypted,
                                                         DocumentId = doc.DocIndetifier,
                                                         DocumentTypeName = doc.DocType.Type,
                                                         DocumentTypeСode = doc.DocType.GetTypeInCodeLikeRegulation(),
                                                         InitialFileName = doc.OriginalFileName,
                                                         Signatures = this.GetPackageSignatures(doc)
                                                     };
                }
            }
            catch (Exception e)
            {
                this._logger.LogError(e, "Ошибка при добавлении информации о документе");
                throw;
            }
        }

        /// <summary>
        /// A null SignDocs gives null, so Signatures stays unset; an empty sequence gives a
        /// zero-length array.
        /// </summary>
        private FssXmlDecl.PackageDescPart.DocPart.PackageDescriptionDocumentSignature[] GetPackageSignatures(IDoc docInfo)
        {
            if (docInfo.SignDocs == null)
            {
                return null;
            }

            var packageSignsDoc = docInfo.SignDocs.ToList();

            FssXmlDecl.PackageDescPart.DocPart.PackageDescriptionDocumentSignature[] signs = new FssXmlDecl.PackageDescPart.DocPart.PackageDescriptionDocumentSignature[packageSignsDoc.Count];
            for (int i = 0; i < packageSignsDoc.Count; i++)
            {
                // Signatures are listed in the same order as SignDocs, and their names match the
                // files copied by SaveSignDocToTemp.
                signs[i] = new FssXmlDecl.PackageDescPart.DocPart.PackageDescriptionDocumentSignature
                               {
                                   FileName = packageSignsDoc[i].OriginalFileName,
                                   Role = packageSignsDoc[i].Role
                               };
            }

            return signs;
        }
        #endregion
    }
}
