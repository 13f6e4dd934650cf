/*
 * Turns a deserialized FSS package description plus an unzipped temp folder into an IPackageDesc.
 * GetAllPackageDescByInputData resolves the transaction type first and hands it to PrepareDocInf,
 * because the format detector needs both the transaction type and each document's type.
 * PrepareDocInf and PrepareSignDoc check that each referenced file lies inside the temp folder and
 * exists. They then save it through the injected file provider. Building the description therefore
 * also stores every document and signature file as a side effect. Sender, receiver and sender-type
 * blocks that are absent become null in the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonModule.Interfaces.CalcInfo;
using CommonModule.Interfaces.CalcInfo.DataPreparator;
using CommonModule.Reglament.CalcDesc.Support.DataPreparer;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Interfaces.PackageDesc.PackageCommunication;
using CommonModule.Reglament.Department.Fss;
using FileProvider.Interfaces;
using FssXmlDecl;
using Helper.Static.Serialization.Converter;
using MessageBroker.Messages.Dto.PackageDesc;
using MessageBroker.Messages.Dto.PackageDesc.Common;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.PackageDesc.PackageCommunication;


namespace CommonModule.Reglament.CalcDesc.Dep.Fss
{
    public class FssDataPreparer : IDataPreparer<FssXmlPackageDescription>
    {
        private readonly IFileProvider _fileProvider;

        public FssDataPreparer(IFileProvider fileProvider)
        {
            _fileProvider = fileProvider;
        }
        
        /// <summary>
        /// Returns the input cast to FssXmlPackageDescription, or throws when it is any other type;
        /// a null input also throws, because the `is` test is false for null.
        /// </summary>
        public FssXmlPackageDescription CheckThatObjIsNormalType(object inputData)
        {
            var sourceData = inputData as FssXmlPackageDescription;

            if (!(inputData is FssXmlPackageDescription))
            {
                throw new Exception($"Ожидалось что переданный объект будет типа [{nameof(FssXmlPackageDescription)}] однако он [{nameof(inputData)}]");
            }

            return sourceData;
        }

        /// <summary>
        /// The transaction type is computed once and shared by the document step and the
        /// TransactionType field. Every new description starts in WAITING. Any missing or misplaced
        /// file aborts the whole call with an exception.
        /// </summary>
        public IPackageDesc GetAllPackageDescByInputData<TDocFlowType, TTransType, TDocTypeEnum>(FssXmlPackageDescription packageSourceDesc, IFormatDetector<TDocFlowType> formatDetector, string pathToUnzipSource) 
            where TDocFlowType : Enum where TTransType: Enum where TDocTypeEnum : Enum
        {
            ITypeOf transTypeFormat = PrepareTransType<TTransType>(packageSourceDesc);

            return new PackageDesc()
            {
                PackageDocs = PrepareDocInf<TDocFlowType, TDocTypeEnum>(formatDetector, transTypeFormat, packageSourceDesc, pathToUnzipSource),
                DocFlowId = packageSourceDesc.DocFlowId,
                FormatVersion = packageSourceDesc.FormatVersion.ToString(),
                TransactionType = transTypeFormat,
                Recepient = PreparePackageRecepient(packageSourceDesc),
                Sender = PreparePackageSender(packageSourceDesc),
                DocCircType = PrepareDocCircType<TDocFlowType>(packageSourceDesc),
                SenderType = PreparePackageSos(packageSourceDesc),
                TransStatus = Common.Interfaces.Enums.TransactionState.WAITING
            };
        }

        public IPackageRecepient PreparePackageRecepient(FssXmlPackageDescription packageSourceDesc)
        {
            if (packageSourceDesc.Receiver is null)
                return null;

            return new PackageRecepient()
            {
                Type = packageSourceDesc.Receiver.SubjectType,
                Identifier = packageSourceDesc.Receiver.SubjectId
            };
        }

        /// <summary>
        /// TypeOfSup keeps name and code as given when both are present. A zero code with a name
        /// looks the code up in TEnum. A non-zero code with an empty name looks the name up. A zero
        /// code with an empty name throws.
        /// </summary>
        public ITypeOf PrepareTransType<TEnum>(FssXmlPackageDescription packageSourceDesc) where TEnum : Enum
        {
            return TypeOfSup.GetTypeOfByValues<TEnum>(packageSourceDesc.TransactionTypeName, Convert.ToInt32(packageSourceDesc.TransactionCode));
        }

        public ITypeOf PrepareDocCircType<TEnum>(FssXmlPackageDescription packageSourceDesc) where TEnum : Enum
        {
            return TypeOfSup.GetTypeOfByValues<TEnum>(packageSourceDesc.DocFlowType, Convert.ToInt32(packageSourceDesc.DocFlowTypeCode));
        }

        /// <summary>
        /// Maps the optional sender-type block (actor type and id) onto the package sender type;
        /// absent block yields null.
        /// </summary>
        public IPackageSenderType PreparePackageSos(FssXmlPackageDescription packageSourceDesc)
        {
            if (packageSourceDesc.SenderType is null)
                return null;

            return new PackageSenderType()
            {
                Type = packageSourceDesc.SenderType.ActorType,
                Identifier = packageSourceDesc.SenderType.ActorId
            };
        }

        public IPackageSender PreparePackageSender(FssXmlPackageDescription packageSourceDesc)
        {
            if (packageSourceDesc.Sender is null)
                return null;

            return new PackageSender()
            {
                Type = packageSourceDesc.Sender.SubjectType,
                Identifier = packageSourceDesc.Sender.SubjectId
            };
        }

        /// <summary>
        /// Documents are returned in the order of the package description. Files of documents
        /// already processed stay saved in storage if a later document throws.
        /// </summary>
        public IEnumerable<IDoc> PrepareDocInf<TDocFlowType, TDocTypeEnum>(IFormatDetector<TDocFlowType> formatDetector, ITypeOf transType, FssXmlPackageDescription packageSourceDesc, string pathToTempFolder) 
            where TDocFlowType : Enum where TDocTypeEnum : Enum
        {
            List<IDoc> allDocs = new List<IDoc>();

            // The null-conditional also catches a null package description, so both cases raise
            // the same exception.
            if(packageSourceDesc?.Documents is null)
                throw new Exception("Пакет документов не содежит информацию о документах.");

            for (int indexOf = 0; indexOf < packageSourceDesc.Documents.Length; indexOf++)
            {
                // CombineInsideFolder throws before the existence check when the declared file
                // name resolves outside the temp folder.
                var pathToSourceFile = CombineInsideFolder(pathToTempFolder, packageSourceDesc.Documents[indexOf].Content.FileName);
                if (!File.Exists(pathToSourceFile))
                {
                    throw new Exception("Исходный файл не найден");
                }

                var doc = PrepareDocInfo<TDocFlowType, TDocTypeEnum>(formatDetector, transType, packageSourceDesc.Documents[indexOf]);
                // SignDocs is null, not an empty list, when the document declares no signatures.
                doc.SignDocs = PrepareSignDoc(packageSourceDesc, indexOf, pathToTempFolder);

                // The content object saved here is the one built in PrepareDocInfo, so its
                // InternalDocId is the storage identity of the document file.
                _fileProvider.SaveDocToStorage(doc.DocSourceContent, pathToSourceFile, false);

                allDocs.Add(doc);
            }

            return allDocs;
        }

        /// <summary>
        /// Returns null for a null or empty signature array; otherwise one SignContent per
        /// signature, each validated and saved before the next.
        /// </summary>
        public IEnumerable<ISignContent> PrepareSignDoc(FssXmlPackageDescription packageSourceDesc, int indexOf, string pathToTempFolder)
        {
            var signatures = packageSourceDesc.Documents[indexOf].Signatures;

            if (signatures is null) return null;
            if (signatures.Length == 0) return null;

            List<ISignContent> signForFile = new List<ISignContent>();

            foreach (var signature in signatures)
            {
                var pathToSourceFile = CombineInsideFolder(pathToTempFolder, signature.FileName);

                if (!File.Exists(pathToSourceFile))
                {
                    throw new Exception("Не найден файл подписи с именем [" + signature.FileName + "] указанный в описании пакета!");
                }

                // Each signature gets a fresh InternalDocId; the extension is taken from the
                // resolved path, so "a.sig" gives ".sig".
                SignContent currentSignContent = new SignContent()
                {
                    FileExtention = Path.GetExtension(pathToSourceFile),
                    InternalDocId = Guid.NewGuid(),
                    OriginalFileName = signature.FileName,
                    Role = signature.Role
                };

                _fileProvider.SaveDocToStorage(currentSignContent, pathToSourceFile, false);

                signForFile.Add(currentSignContent);
            }

            return signForFile;

        }

        /// <summary>
        /// Rejects file names that escape the folder. Example: folder "/tmp/pkg" and name
        /// "../x.xml" resolve to "/tmp/x.xml", which lacks the prefix "/tmp/pkg/", so it throws. A
        /// rooted name replaces the folder in Path.Combine and is caught the same way.
        /// </summary>
        private static string CombineInsideFolder(string folder, string fileName)
        {
            var combined = Path.Combine(folder, fileName);
            // An empty or null folder is treated as the current directory.
            var baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator stops a sibling such as "/tmp/pkg2" from passing as inside
            // "/tmp/pkg".
            var basePrefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
            var combinedFull = Path.GetFullPath(Path.Combine(baseFull, fileName));

            // The comparison ignores case.
            if (!combinedFull.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("Имя файла [" + fileName + "] указанное в описании пакета выходит за пределы каталога пакета!");
            }

            // The check uses the normalized path, but the unnormalized combination is what callers
            // receive.
            return combined;
        }

        /// <summary>
        /// Builds one document entry. The document type comes from its name and code via TypeOfSup.
        /// Sign, encryption and compression formats are asked of the detector for that
        /// transaction/document pair, while the internal crypto type depends on the transaction
        /// type alone.
        /// </summary>
        private static IDoc PrepareDocInfo<TDocFlowType, TDocTypeEnum>(IFormatDetector<TDocFlowType> formatDetector, ITypeOf transType, FssXmlDecl.PackageDescPart.DocPart.PackageDescriptionDocument packageDescriptionDocument)
            where TDocFlowType : Enum where TDocTypeEnum : Enum
        {
            ITypeOf docType = TypeOfSup.GetTypeOfByValues<TDocTypeEnum>(packageDescriptionDocument.DocumentTypeName,
                        Convert.ToInt32(packageDescriptionDocument.DocumentTypeСode));

            // The content record and the Doc below each get their own new Guid, so the two
            // InternalDocId values differ.
            Content content = new Content()
            {
                FileExtention = Path.GetExtension(packageDescriptionDocument.Content.FileName),
                InternalDocId = Guid.NewGuid(),
                OriginalFileName = packageDescriptionDocument.Content.FileName
            };

            return new Doc()
            {
                SignFormat = formatDetector.DetectSignType(transType, docType),
                EncryptType = formatDetector.DetectEncryptFormat(transType, docType),
                CompresFormat = formatDetector.DetectZipContentType(transType, docType),
                DocType = docType,
                ContentType = packageDescriptionDocument.ContentType,
                DocIndetifier = packageDescriptionDocument.DocumentId,
                DocSourceContent = content,
                OriginalFileName = packageDescriptionDocument.InitialFileName,

                IsCompressed = packageDescriptionDocument.IsCompressed,
                IsEncrypted = packageDescriptionDocument.IsEncrypted,

                InternalDocId = Guid.NewGuid(),

                InternalCryptoType = formatDetector.DetectInternalCryptoType(transType)
            };
        }
    }
}
