/*
 * Extracts a transaction's documents from the unpacked message content on disk. It can bundle
 * every document with its detached .sgn signatures into a zip stream, or open the main document as
 * a read stream together with its resolved transaction and document types. Both public methods
 * start from the folder returned by CheckToAvailable for the message and map container ids to
 * file-system names through PackageExtractor.NormalizeNameForFs. A document is stored either as a
 * plain file named by its normalized id or as a folder of that name holding the file plus its
 * signatures. Derived classes supply SupportDepartmentType and may override
 * GetDocumentContentAsync to post-process the main document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CommonHandler.Interface.ContentLoader;
using CommonHandler.Interface.Exception;
using Common.Interfaces.Exceptions;
using Common.Interfaces.Models.Common;
using Common.Interfaces.Models.DocFlowTrans;
using Db.Common.Helpers;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Models;
using Helper.Interfaces.Zip;
using Helper.Static.Common.Serialization;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using Services.Shared.Models;
using TempFldOperator.Interfaces;
using ZalneTro.Abstractions.Abstract;


namespace Services.Shared.Generics
{
    /// <summary>
    /// Базовое получения содержимого документов из контейнера
    /// </summary>
    public abstract class ContentPreparerBase<TDocFlow, TTransInfo> : ContentPreparerBase,
                                                                      Interfaces.Generics.IContentPreparer<TDocFlow>
        where TDocFlow : DocFlowBase
        where TTransInfo : TransInfoBase<TDocFlow>
    {
        /// <summary>
        /// Shared infrastructure goes to the non-generic base, while the two typed repositories and
        /// the content manager adapter are kept here.
        /// </summary>
        protected ContentPreparerBase(ILogger<ContentPreparerBase<TDocFlow, TTransInfo>> logger,
                                      ICommonPackageExtractor packageExtractor,
                                      IServiceProvider serviceProvider,
                                      IZipOperator zipOperator,
                                      ITempFldOperator tempFldOperator,
                                      ITransactionsRepo<TDocFlow, TTransInfo> transactionsRepo,
                                      IDocumentContentManagerAdapter documentContentManagerAdapter,
                                      IDocFlowsRepo<TDocFlow> docFlowsRepo)
            : base(logger, packageExtractor, serviceProvider, zipOperator, tempFldOperator)
        {
            _transactionsRepo = transactionsRepo;
            DocumentContentManager = documentContentManagerAdapter;
            _docFlowsRepo = docFlowsRepo;
        }


        /// <inheritdoc />
        public async Task<Stream> GetAllTransDocWithSignInZip(long transId, string messageId)
        {
            var resPath = await CheckToAvailable(messageId);

            // Keys are container ids and values are the file names used as zip entry names; the
            // main document is added first, then sub-documents.
            var listDoc = await LoadAllDocNameFromPackage(transId);

            var resZip = ZipOperator.CreateZip();

            // Stays true until every entry is added. An exception from a missing document or a
            // failed add therefore makes the finally block close the zip before the exception
            // propagates, while success leaves it open for CloseZipWithReturn.
            bool needCloseZip = true;

            try
            {
                foreach (var fileInfo in listDoc)
                {
                    var patTo = Path.Combine(resPath, PackageExtractor.NormalizeNameForFs(fileInfo.Key));

                    // есть папка
                    if (Directory.Exists(patTo))
                    {
                        var containerDirPath = Path.Combine(resPath, PackageExtractor.NormalizeNameForFs(fileInfo.Key));
                        if (!Directory.Exists(containerDirPath))
                        {
                            throw new ContentNotFoundException(messageId, fileInfo.Key);
                        }

                        var normalizeFileName = PackageExtractor.NormalizeNameForFs(fileInfo.Key);

                        // Inside its folder the document sits under the same normalized name and
                        // is stored in the zip under its original file name.
                        await ZipOperator.AddToZip(resZip, Path.Combine(containerDirPath, normalizeFileName),
                            fileInfo.Value);

                        // Every .sgn file in the folder is taken as a signature of that document.
                        // Its entry name replaces each occurrence of the normalized name with the
                        // file name, so with normalized name N and file name F, N.1.sgn becomes
                        // F.1.sgn.
                        var sigFiles = Directory.GetFiles(patTo, "*.sgn");

                        foreach (var file in sigFiles)
                        {
                            await ZipOperator.AddToZip(resZip, file,
                                $"{Path.GetFileName(file).Replace(normalizeFileName, fileInfo.Value)}");
                        }
                    }
                    else // только файл
                    {
                        // Without a folder the document must be a single file at the normalized
                        // path; a missing one aborts the whole zip with ContentNotFoundException.
                        if (!File.Exists(patTo))
                        {
                            throw new ContentNotFoundException(messageId, fileInfo.Key);
                        }

                        await ZipOperator.AddToZip(resZip, patTo, fileInfo.Value);
                    }
                }

                needCloseZip = false;
            }
            finally
            {
                if (needCloseZip)
                {
                    ZipOperator.CloseZip(resZip);
                }
            }

            // Closing yields the finished archive as a stream, which is rewound when seekable so
            // the caller reads from the first byte.
            var memoryStream = ZipOperator.CloseZipWithReturn(resZip);

            memoryStream.SeekToBeginIfCan();

            return memoryStream;
        }


        /// <inheritdoc />
        public async Task<TransactionFileInfo> GetTransactionMainDocument(long transId, string messageId)
        {
            var resPath = await CheckToAvailable(messageId);

            var mainDoc = await _transactionsRepo.GetMainDocument<TDocFlow, TTransInfo>(transId);

            var mainDocPath = resPath;

            var noMainNormalizeFileName = PackageExtractor.NormalizeNameForFs(mainDoc.IdIntoContainer);

            mainDocPath = Path.Combine(mainDocPath,noMainNormalizeFileName);

            // A document stored as a folder holds its file under the same normalized name, so the
            // path descends one level; otherwise the normalized id is the file itself.
            if (Directory.Exists(mainDocPath))
            {
                mainDocPath = Path.Combine(mainDocPath, noMainNormalizeFileName);
            }

            if (!File.Exists(mainDocPath))
            {
                throw new ContentNotFoundException(messageId, mainDoc.IdIntoContainer);
            }

            // With the default GetDocumentContentAsync, the FileStream opened here is handed
            // unchanged to TransactionFileInfo.
            var documentContentParams = await GetSignDetacherParamsAsync(mainDocPath, transId, mainDoc);

            var mainDocInfo = await GetDocumentContentAsync(documentContentParams);

            return new TransactionFileInfo(mainDocInfo.stream, mainDocInfo.fileName);
        }

        /// <summary>
        /// Получение имени и содержимого документа
        /// </summary>
        /// <param name="documentContentParams">Параметры документа</param>
        /// <returns>Имя файла и поток с содержимым</returns>
        protected virtual Task<(string fileName, Stream stream)> GetDocumentContentAsync(
            DocumentContentParams documentContentParams)
        {
            // The default passes the opened file and the main document's name through unchanged;
            // overrides also receive the resolved transaction and document types.
            return Task.FromResult((documentContentParams.FileName, documentContentParams.Stream));
        }

        /// <summary>
        /// Получение параметров для разделителя данных и подписи
        /// </summary>
        private async Task<DocumentContentParams> GetSignDetacherParamsAsync(string path, long transId,
            DocumentInfo mainDoc)
        {
            // The transaction row is looked up again by id, and no row means
            // TransactionNotFoundException.
            var transInfo = await _transactionsRepo.GetFirstWhereAsync(q => q.Id == transId);

            if (transInfo == null)
            {
                throw new TransactionNotFoundException(transId);
            }

            var docFlow = await _docFlowsRepo.GetFirstOrDefaultById(transInfo.DocFlowId);

            DocFlowType docFlowType = default;

            // The doc flow type is resolved first because it scopes both later lookups. The stored
            // integer is read within SupportDepartmentType, and the transaction code and document
            // code are each read within the resolved doc flow type. Any failed lookup throws a
            // plain Exception.
            if (!RegulationsEnum<DocFlowType, DepartmentType>.TryGetFromIntValue(docFlow.DocFlowType, SupportDepartmentType, out docFlowType))
            {
                throw new Exception("Не опреден тип документооборота");
            }

            TransactionType transactionType = default;

            if (!RegulationsEnum<TransactionType, DocFlowType>.TryGetFromIntValue(transInfo.TransCode, docFlowType,
                                                                                  out transactionType))
            {
                throw new Exception("Не опредена транзакция");
            }

            DocumentType documentType = default;

            if (!RegulationsEnum<DocumentType, DocFlowType>.TryGetFromIntValue(mainDoc.Code, docFlowType,
                                                                               out documentType))
            {
                throw new Exception("Не опреден документ");
            }

            
            // The file is opened read-only, shared for reading, and only after every lookup has
            // succeeded, so a failed lookup leaves no open handle.
            var res = new DocumentContentParams
            {
                Stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read),
                TransactionType = transactionType,
                DocumentType = documentType,
                FileName = mainDoc.FileName,
            };

            return res;
        }

        #region Отметка

        /// <summary>
        /// Загрузить список документов из пакета
        /// </summary>
        /// <exception cref="CommonHandler.Interface.Exception.TransactionNotFoundException"></exception>
        private async Task<Dictionary<string, string>> LoadAllDocNameFromPackage(long transId)
        {
            Dictionary<string, string> list = new();

            var trans = await _transactionsRepo.GetFirstWhereAsync(q => q.Id == transId);

            if (trans == null)
            {
                throw new TransactionNotFoundException(transId);
            }

            // TransCommonInfo holds JSON describing the transaction's documents. A null result or
            // missing main document info throws WebModuleSystemException with the raw JSON in the
            // message.
            var docFlowTransInfo =
                JsonSerializerHelper.JsonDeserialize<DocFlowTransInfo>(trans.TransCommonInfo);

            if (docFlowTransInfo == null)
            {
                throw new WebModuleSystemException(
                    $"Не удалось выполнить преобразование из строки в объект при попытке получить информацию о транзакции [{trans}] с данными [{trans.TransCommonInfo}]");
            }

            if (docFlowTransInfo.TransactionInfo.MainDocumentInfo == null)
            {
                throw new WebModuleSystemException(
                    $"Не удалось получить данные о главном документе [{trans}] с данными [{trans.TransCommonInfo}]");
            }

            // Dictionary.Add throws ArgumentException when a sub-document repeats an id already
            // present, including the main document's.
            list.Add(docFlowTransInfo.TransactionInfo.MainDocumentInfo.IdIntoContainer,
                     docFlowTransInfo.TransactionInfo.MainDocumentInfo.FileName);

            // Sub-documents are optional; without them only the main document is listed.
            if (docFlowTransInfo.TransactionInfo.SubDocumentInfos != null)
            {
                foreach (var documentInfo in docFlowTransInfo.TransactionInfo.SubDocumentInfos)
                {
                    list.Add(documentInfo.IdIntoContainer, documentInfo.FileName);
                }
            }

            return list;
        }

        #endregion

        #region Service

        /// <summary>
        /// Used both for the transaction row lookups and for fetching the main document.
        /// </summary>
        private readonly ITransactionsRepo<TDocFlow, TTransInfo> _transactionsRepo;

        protected readonly IDocumentContentManagerAdapter DocumentContentManager;
        private readonly IDocFlowsRepo<TDocFlow> _docFlowsRepo;

        /// <summary>
        /// Тип процесса обработки
        /// </summary>
        protected abstract DepartmentType SupportDepartmentType { get; }

        #endregion

        
    }
}
