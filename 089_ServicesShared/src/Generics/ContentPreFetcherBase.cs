/*
 * Turns stored transaction and document flow records into download descriptors. Each public method
 * loads its record from a repository, usually extracts the message package named by MessageId, and
 * returns a ContentFetchResult. That result pairs a file name with a relative API path under
 * DepartmentName. Per-document metadata comes from the JSON kept in TransCommonInfo, which is
 * deserialized and searched by the in-container id. Single-document visualization copies the
 * builder's output, or the raw content for unlisted extensions, into the session temp folder. The
 * package view turns every transaction of a flow into a package for the doc circulation generator
 * and _mk, with derived classes supplying extra data and the final result.
 */
using CommonHandler.Interface.ContentLoader;
using CommonHandler.Interface.DocCircInfo;
using CommonHandler.Interface.DocCircInfo.Models;
using CommonHandler.Interface.Exception;
using Config.Interfaces;
using Db.Common.Helpers;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.PoADb.Repo;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.Common;
using Helper.Static.Common.Serialization;
using Helper.Static.Common.Stream;
using MK.Interface;
using MK.Interface.Models.Impl;
using MK.Interface.Models.Impl.VisualizationParams;
using MK.Interface.Models.Result;
using OnlineMK.Models.Common.DocumentInfo;
using Common.Interfaces.Exceptions;
using Common.Interfaces.Models.DocFlowTrans;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.WebSockets;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using Common.Interfaces.Models.Common;
using Common.ProgressEdo.Interfaces;
using EdoHandler.Regulations.Enums.Extensions;
using Services.Shared.Interfaces;
using Services.Shared.Interfaces.Generics;
using Services.Shared.Models;
using TempFldOperator.Interfaces;
using ZalneTro.Abstractions.Abstract;
using SignInfo = Common.Interfaces.Models.Common.SignInfo;

namespace Services.Shared.Generics
{

    /// <summary>
    /// Базовый класс для получения контента входящих и исходящих транзакций
    /// </summary>
    public abstract class ContentPreFetcherBase<TDocFlow, TTransInfo> : ContentPreFetcherBase, IContentPreFetcher<TDocFlow>
        where TDocFlow : DocFlowBase
        where TTransInfo : TransInfoBase<TDocFlow>
    {
        /// <summary>
        /// Source of every transaction lookup in this class, by id in GetTransaction and
        /// LoadFileNameAndMessageId and by DocFlowId in PrepareParams.
        /// </summary>
        private readonly ITransactionsRepo<TDocFlow, TTransInfo> _transactionsRepo;
        private readonly IContentPreparer _contentPreparer;
        private readonly IDocCircInfoGenerator _docCircInfoGenerator;
        private readonly IDocFlowsRepo<TDocFlow> _docFlowsRepo;
        private readonly ILegalPersonRepo _legalPersonRepo;
        /// <summary>
        /// Used only by LoadPackageDescVisualization, where its Visualize result must report
        /// success and carry a non-empty MkResult JSON string.
        /// </summary>
        private readonly IMk _mk;
        /// <summary>
        /// Builds single-document visualizations in LoadVisualization; a null result, a non-empty
        /// ErrorText or a missing ResultPath file each end the call with WebModuleSystemException.
        /// </summary>
        private readonly IMkVisualizationBuilder _mkVisualizationBuilder;
        private readonly IProgressFactory _progressFactory;
        private readonly INaturalPersonRepo _naturalPersonRepo;
        /// <summary>
        /// Each content-returning method calls ExtractPackage with the transaction's MessageId
        /// before it builds its URL or reads document content.
        /// </summary>
        private readonly IPackageFileExtractor _packageFileExtractor;

        /// <summary>
        /// Веб конфиг приложения
        /// </summary>
        private readonly IWebAppConfig _webAppConfig;

        /// <summary>
        /// Репозиторий работы с боксами
        /// </summary>
        private readonly IBoxesRepo _boxesRepo;

        /// <summary>
        /// Gives an optional creator per doc flow type and transaction type; when it returns null,
        /// no second-document JSON is added to the print parameters.
        /// </summary>
        private readonly IAdditionalDocInfoCreatorFactory _additionalDocInfoCreatorFactory;

        /// <summary>
        /// Получить дополнительные данные для основного документа
        /// </summary>
        /// <param name="config">Веб конфиг приложения</param>
        /// <param name="docFlow">Документооборот</param>
        /// <returns>Дополнительные данные</returns>
        protected abstract Dictionary<string, string> GetAdditionalData(IWebAppConfig config, TDocFlow docFlow);

        /// <summary>
        /// Сформировать результат получения визуализации движения
        /// </summary>
        /// <param name="docFlow">Документооборот</param>
        /// <param name="guid">Идентификатор визуализации</param>
        /// <returns>Результат получения контента</returns>
        protected abstract ContentFetchResult GetContentFetchResult(TDocFlow docFlow, Guid guid);

        /// <summary>
        /// Конструктор <inheritdoc cref="ContentPreFetcherBase{TDocFlow,TTransInfo}"/>
        /// </summary>
        protected ContentPreFetcherBase(
            ICertLoader certLoader,
            ITempFldOperator tempFldOperator,
            IPackageFileExtractor packageFileExtractor,
            IMk mk,
            IContentPreparer contentPreparer,
            IDocCircInfoGenerator docCircInfoGenerator,
            IWebAppConfig webAppConfig,
            ITransactionsRepo<TDocFlow, TTransInfo> transactionsRepo,
            IDocFlowsRepo<TDocFlow> docFlowsRepo,
            ILegalPersonRepo legalPersonRepo,
            INaturalPersonRepo naturalPersonRepo,
            IMkVisualizationBuilder mkVisualizationBuilder,
            IProgressFactory progressFactory,
            IBoxesRepo boxesRepo,
            IAdditionalDocInfoCreatorFactory additionalDocInfoCreatorFactory) : base(certLoader, tempFldOperator)
        {
            _packageFileExtractor = packageFileExtractor;
            _mk = mk;
            _contentPreparer = contentPreparer;
            _docCircInfoGenerator = docCircInfoGenerator;
            _webAppConfig = webAppConfig;
            _transactionsRepo = transactionsRepo;
            _docFlowsRepo = docFlowsRepo;
            _legalPersonRepo = legalPersonRepo;
            _naturalPersonRepo = naturalPersonRepo;
            _mkVisualizationBuilder = mkVisualizationBuilder;
            _progressFactory = progressFactory;
            _additionalDocInfoCreatorFactory = additionalDocInfoCreatorFactory;
            _boxesRepo = boxesRepo;
        }

        /// <inheritdoc cref="IContentPreFetcher.LoadFileNameAndMessageId"/>
        public async Task<(string FileName, string MessageId)> LoadFileNameAndMessageId(long transactionId,
            string idIntoContainer)
        {
            // A missing row ends with TransactionNotFoundException rather than a null tuple, the
            // same rule GetTransaction applies.
            var transaction = await _transactionsRepo.GetFirstWhereAsync(q => q.Id == transactionId);
            if (transaction == null)
            {
                throw new TransactionNotFoundException($"Транзакция с id [{transactionId}] не найдена в БД!");
            }

            // Resolves the name straight from the stored JSON description without extracting the
            // package, so this method does no file work.
            var fileName = LoadFileNameFromDesc(transaction.TransCommonInfo, idIntoContainer);

            return (fileName, transaction.MessageId);
        }

        /// <inheritdoc cref="IContentPreFetcher.ContentOnly"/>
        public Task<ContentFetchResult> ContentOnly(long transactionId, string idIntoContainer)
        {
            // isSign is left at false, so the stored file name is returned unchanged and the URL
            // uses the plain content route.
            return PrepareContent(transactionId, idIntoContainer);
        }

        /// <inheritdoc cref="IContentPreFetcher.ContentWithSign"/>
        public Task<ContentFetchResult> ContentWithSign(long transactionId, string idIntoContainer)
        {
            // With isSign true, PrepareContent appends ".zip" to the file name and switches the
            // URL to the contentWithSign route.
            return PrepareContent(transactionId, idIntoContainer, true);
        }

        /// <inheritdoc cref="IContentPreFetcher.LoadVisualization"/>
        public async Task<ContentFetchResult> LoadVisualization(long transactionId, string idIntoContainer)
        {
            // Throws TransactionNotFoundException when the id has no row, so every later step has
            // a transaction.
            var transaction = await GetTransaction(transactionId);

            // Extraction happens before GetDocContent reads the document by MessageId and id
            // below.
            await _packageFileExtractor.ExtractPackage(transaction.MessageId);

            // Throws if the description is empty or neither the main document nor any sub document
            // has this id, so the code below always has a DocumentInfo.
            var docInfo = LoadDocById(transaction.TransCommonInfo, idIntoContainer);

            // The extension is compared lower-cased below, so a name ending in ".XML" counts as
            // ".xml".
            var ext = Path.GetExtension(docInfo.FileName);

            // Only these four extensions go through the visualization builder. For example,
            // "act.pdf" gives ".pdf", which is not listed, so it is copied as-is. A name with no
            // extension gives an empty string and takes the same route.
            var normalExtension = new[]
            {
                ".xml",
                ".txt",
                ".esl",
                ".ef4"
            };

            // Content is read before the branch because both paths need it. Item2 is the stream
            // that is either copied raw or passed to GetVisualizeContent.
            var contentToVisualize =
                await _contentPreparer.GetDocContent(transaction.MessageId, idIntoContainer, docInfo.DisplayName);

            if (!normalExtension.Contains(ext.ToLower()))
            {
                // Returns straight away, so the doc flow lookup and visualization steps below run
                // only for the listed extensions.
                return await CantVisualizeContentProcessor(transactionId, idIntoContainer, docInfo, contentToVisualize);
            }

            // The doc flow is needed for the type mapping and for the print parameters; a missing
            // one throws DocFlowNotFoundException.
            var docFlow = await _docFlowsRepo.GetFirstOrDefaultById(transaction.DocFlowId);

            if (docFlow == null)
            {
                throw new DocFlowNotFoundException(transaction.DocFlowId);
            }

            // Raw integer codes become typed values. The doc flow type is resolved within this
            // class's DepartmentType, and the transaction code is resolved within that doc flow
            // type.
            var docFlowType = RegulationsEnum<DocFlowType, DepartmentType>.FromIntValue(docFlow.DocFlowType, DepartmentType);
            var transactionType = RegulationsEnum<TransactionType, DocFlowType>.FromIntValue(transaction.TransCode, docFlowType);

            // The base implementation returns an empty name and the original stream; an override
            // may return other content and a new file name.
            var content = await GetVisualizeContent(docFlowType, transactionType, docInfo.Code, contentToVisualize.Item2);

            string resultVisPath;

            // The stream returned by GetVisualizeContent is disposed when this block ends, after
            // BuildAsync has used it.
            await using (var visualizationStream = content.Item2)
            {
                // A returned name replaces FileName only if it is non-empty and has an extension.
                // For example, "doc.html" is taken, while "doc" or an empty string keeps the
                // stored name.
                if (!string.IsNullOrEmpty(content.Item1) && Path.HasExtension(content.Item1))
                {
                    docInfo.FileName = content.Item1;
                }

                // A missing transaction date falls back to default(DateTime), so a year-1 date is
                // printed rather than an exception being thrown.
                var dateFormatted = transaction.Date.GetValueOrDefault().ToString("dd.MM.yyyy HH:mm:ss");

                // Keys starts empty; for a document without signatures it is handed to the builder
                // with no entries.
                var paramsVisualization = new VisualizationParams { Keys = new Dictionary<string, List<string>>() };

                // All print keys, the second-document JSON and the subclass additions are added
                // only when the document has at least one signature.
                if (docInfo.SignInfos != null && docInfo.SignInfos.Any())
                {
                    // Holds the file name after any replacement made by GetVisualizeContent above.
                    paramsVisualization.Keys.Add("fc_filename_for_print",
                        new List<string>(1) {docInfo.FileName});

                    paramsVisualization.Keys.Add("fc_id_doc_circ_for_print", new List<string>(1)
                        {transaction.DocFlowCommonId});
                    // The sent date and the create date below both use the same formatted
                    // transaction date.
                    paramsVisualization.Keys.Add("fc_date_sent_for_print",
                        new List<string>(1) {dateFormatted});
                    paramsVisualization.Keys.Add("fc_create_date_for_print",
                        new List<string>(1) {dateFormatted});

                    // Holds an empty string unless LoadOrgAddress finds the department,
                    // transaction code and box conditions met.
                    paramsVisualization.Keys.Add("fc_address_for_print", new List<string>(1)
                    {
                        await LoadOrgAddress(transaction.TransCode, docFlow.BoxName, docFlow.Inn, docFlow.Kpp)
                    });

                    // SignInfos is known to be non-empty here, so SignData returns a JSON array
                    // with one object per signature.
                    paramsVisualization.Keys.Add("fc_sign_data", new List<string>()
                    {
                        SignData(docInfo.SignInfos, docFlow.OrgName)
                    });

                    paramsVisualization.Keys.Add("fc_naim_org_for_print",
                        new List<string>(1) { docFlow.OrgName });

                    var additionalDocInfoCreator = _additionalDocInfoCreatorFactory.GetCreatorAdditionalDocInfoParams(docFlowType, transactionType);

                    if (additionalDocInfoCreator != null)
                    {
                        // The creator receives the flow's DocFlowId, DocFlowState and BoxName.
                        var secondJson = await SecondJson(additionalDocInfoCreator, docFlow);

                        // A null or empty JSON string from the creator adds no key.
                        if (!string.IsNullOrEmpty(secondJson))
                        {
                            paramsVisualization.Keys.Add("fc_data_second_document_json", new List<string> {secondJson});
                        }
                    }

                    // Runs after all base keys are in place. Dictionary.Add throws
                    // ArgumentException, so an override must not add a key that is already
                    // present.
                    await AddVisualizationParams(docFlow, transaction.TransCode, docInfo.Code, paramsVisualization);
                }

                // content.Item2 is the same stream that visualizationStream disposes, so the build
                // must finish inside this block.
                var result = await _mkVisualizationBuilder.BuildAsync(
                    new VisualizationResultBuildParams
                    {
                        DocumentInfo = docInfo,
                        VisualizationParams = paramsVisualization,
                        Content = content.Item2,
                        TransactionType = transactionType
                    });

                if (result == null)
                {
                    throw new WebModuleSystemException("Не удалось преобразовать результаты визуализации!");
                }

                if (!string.IsNullOrEmpty(result.ErrorText))
                {
                    throw new WebModuleSystemException($"Не удалось построить визуализацию по причине [{result.ErrorText}]!");
                }

                if (!File.Exists(result.ResultPath))
                {
                    throw new WebModuleSystemException(
                        $"Не удалось построить визуализацию по причине отсутствия файла по пути [{result.ResultPath}]!");
                }

                // The path is captured before the block ends, because the copy below happens after
                // the content stream is disposed.
                resultVisPath = result.ResultPath;
            }

            // A fresh GUID names the copy and forms the URL, so repeated calls for the same
            // document never share a file.
            var guid = Guid.NewGuid();

            // For example, a result at "out.pdf" and GUID g give "vis_g.pdf" inside the session
            // temp folder.
            var resPathOfVisualize =
                Path.Combine(TempFldOperator.CurrentSessionTempFolder,
                    $"vis_{guid}{Path.GetExtension(resultVisPath)}");

            await using var contentStream =
                new FileStream(resultVisPath, FileMode.Open, FileAccess.Read);

            // The GUID-based name is new, so OpenOrCreate creates an empty file that receives the
            // full copy.
            await using var resFileStream = new FileStream(resPathOfVisualize, FileMode.OpenOrCreate,
                FileAccess.ReadWrite);

            // Rewinds the source when it supports seeking, then copies the whole visualization
            // file into the session copy.
            contentStream.SeekToBeginIfCan();
            await contentStream.CopyToAsync(resFileStream);

            // The returned name keeps the document's base name but takes the visualization's
            // extension. For example, "act.xml" with a ".pdf" result gives "act.pdf".
            var fName = Path.GetFileNameWithoutExtension(docInfo.FileName);
            var eName = Path.GetExtension(resPathOfVisualize);

            return new ContentFetchResult()
            {
                FileName = fName + eName,
                LoadedUrlPart = $"api/{DepartmentName}/visualization/{guid}"
            };
        }

        /// <summary>
        /// Despite its name, the parameter is the whole doc flow; only three of its fields are
        /// passed to the creator.
        /// </summary>
        private async Task<string> SecondJson(IAdditionalDocInfoCreator additionalDocInfoCreator, TDocFlow docFlowId)
        {
            return await additionalDocInfoCreator.Create(
                new CreatorAdditionalDocInfoParams {DocFlowId = docFlowId.DocFlowId, DocFlowState = docFlowId.DocFlowState, BoxName = docFlowId.BoxName});
        }

        /// <inheritdoc cref="IContentPreFetcher.LoadPackageDescVisualization"/>
        public async Task<ContentFetchResult> LoadPackageDescVisualization(long docFlowId)
        {
            // A missing flow throws DocFlowNotFoundException before any transaction is read.
            var docFlowInfo = await _docFlowsRepo.GetFirstOrDefaultById(docFlowId);

            if (docFlowInfo == null)
            {
                throw new DocFlowNotFoundException(docFlowId);
            }

            // PrepareParams must finish before generation. The generated object is disposed when
            // the method returns, after _mk has used its DocDesc.
            using var res = _docCircInfoGenerator.GenerateDocCircInfo(await PrepareParams(docFlowInfo));

            // Sends a batch holding only the generated description, with null as the second
            // argument.
            var validationResult = await _mk.Visualize(new DocumentBatch
            {
                DocsToValidate = new List<Document>(1) {res.DocDesc}
            }, null);

            // Both checks throw a plain Exception with the same message, whether the result
            // reports failure or reports success with an empty MkResult.
            if (!validationResult.IsValidSuccess)
            {
                throw new Exception($"Не удалось построить визуализацию [{validationResult.ErrorText}] статус [{validationResult.ValidResultDesc}]");
            }

            if (string.IsNullOrEmpty(validationResult.MkResult))
            {
                throw new Exception($"Не удалось построить визуализацию [{validationResult.ErrorText}] статус [{validationResult.ValidResultDesc}]");
            }

            // MkResult holds JSON for a VisualizationResult; a null after deserializing throws
            // WebModuleSystemException with the raw JSON.
            var result = validationResult.MkResult.JsonDeserialize<VisualizationResult>();

            if (result == null)
            {
                throw new WebModuleSystemException(
                    $"Не удалось преобразовать результат работы визуализации [{validationResult.MkResult}]!");
            }

            // The result file must exist on disk; the exception message includes the reported
            // ErrorText and VisualizerName.
            if (!File.Exists(result.ResultPath))
            {
                throw new WebModuleSystemException(
                    $"Не удалось найти файл результата по пути [{result.ResultPath}] статус при этом [ErrorText: {result.ErrorText}] [VisualizerName: {result.VisualizerName}]");
            }


            // Same GUID-named copy as in LoadVisualization, but the URL is left to the derived
            // class.
            var guid = Guid.NewGuid();

            var resPathOfVisualize =
                Path.Combine(TempFldOperator.CurrentSessionTempFolder,
                    $"vis_{guid}{Path.GetExtension(result.ResultPath)}");

            await using var contentStream =
                new FileStream(result.ResultPath, FileMode.Open, FileAccess.Read);

            await using var resFileStream = new FileStream(resPathOfVisualize, FileMode.OpenOrCreate,
                FileAccess.ReadWrite);


            contentStream.SeekToBeginIfCan();
            await contentStream.CopyToAsync(resFileStream);

            // The derived class turns the flow and GUID into the final file name and URL.
            return GetContentFetchResult(docFlowInfo, guid);
        }

        /// <inheritdoc cref="IContentPreFetcher.LoadTransWithSignZipInfo"/>
        public async Task<ContentFetchResult> LoadTransWithSignZipInfo(long transId)
        {
            // The transaction must exist, and its package is extracted before the descriptor is
            // returned.
            var transaction = await GetTransaction(transId);

            await _packageFileExtractor.ExtractPackage(transaction.MessageId);

            // For example, MessageId "m1" and transId 5 give "m1_with_sign.zip" and a URL ending
            // in "allTransWithSign/5/m1".
            return new ContentFetchResult()
            {
                FileName = $"{transaction.MessageId}_with_sign.zip",
                LoadedUrlPart = $"api/{DepartmentName}/allTransWithSign/{transId}/{transaction.MessageId}",
            };
        }

        /// <inheritdoc cref="IContentPreFetcher.LoadTransactionMainDocument"/>
        public async Task<ContentFetchResult> LoadTransactionMainDocument(long transId)
        {
            // The transaction is loaded first, so a missing id fails here with
            // TransactionNotFoundException.
            var transaction = await GetTransaction(transId);

            await _packageFileExtractor.ExtractPackage(transaction.MessageId);

            // The main document's file name is looked up by transId through a helper that receives
            // the same transactions repository.
            var info = await Db.Common.Helpers.Transactions.GetMainDocument(_transactionsRepo, transId);

            return new ContentFetchResult()
            {
                FileName = info.FileName,
                LoadedUrlPart = $"api/{DepartmentName}/transMainDoc/{transId}/{transaction.MessageId}",
            };
        }

        /// <summary>
        /// Получить файл для визуализации
        /// </summary>
        /// <param name="docFlowType">Тип документооборота</param>
        /// <param name="transactionType">Тип транзакции</param>
        /// <param name="documentCode">Код документа</param>
        /// <param name="content">Файл для визуализации</param>
        /// <returns>Поток со скрытыми данными + тип файла</returns>
        protected virtual Task<(string name, Stream stream)> GetVisualizeContent(DocFlowType docFlowType, TransactionType transactionType, int documentCode, Stream content)
        {
            // The default does no transformation; the empty name makes LoadVisualization keep
            // docInfo.FileName.
            return Task.FromResult((string.Empty, content));
        }

        /// <summary>
        /// Добавляет созданный параметры для визуализации
        /// </summary>
        /// <param name="docFlow">Документооборот</param>
        /// <param name="transCode">Код транзакции</param>
        /// <param name="docCode">Код документа</param>
        /// <param name="paramsVisualization">Параметры для визуализации</param>
        protected virtual Task AddVisualizationParams(TDocFlow docFlow, int transCode, int docCode, VisualizationParams paramsVisualization)
        {
            // The default adds no parameters; derived classes can add keys that are not set by
            // LoadVisualization.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Метод для распознавания невизуализируемого контента
        /// </summary>
        private async Task<ContentFetchResult> CantVisualizeContentProcessor(long transactionId, string idIntoContainer,
            DocumentInfo docInfo,
            (string, Stream) contentToVisualize)
        {
            // The name depends only on the id and extension. For example, id "d1" with "scan.pdf"
            // gives "vis_d1.pdf", so any earlier file with that name is deleted first.
            var resPath = Path.Combine(TempFldOperator.CurrentSessionTempFolder, "vis_" + idIntoContainer + Path.GetExtension(docInfo.FileName));
            if (File.Exists(resPath))
            {
                File.Delete(resPath);
            }

            // Takes over the content stream read by LoadVisualization and disposes it when this
            // method returns.
            await using var contentStream = contentToVisualize.Item2;

            await using var resFileStream = new FileStream(resPath, FileMode.OpenOrCreate,
                 FileAccess.ReadWrite);

            // Rewinds when the stream supports seeking, so content already read in part is still
            // copied in full.
            contentStream.SeekToBeginIfCan();
            await contentStream.CopyToAsync(resFileStream);

            return new ContentFetchResult()
            {
                FileName = Path.GetFileNameWithoutExtension(docInfo.FileName) + Path.GetExtension(resPath),
                LoadedUrlPart = $"api/{DepartmentName}/visualization/{idIntoContainer}/{transactionId}",
            };
        }

        /// <summary>
        /// Returns an empty string for a null or empty list; otherwise it returns a compact JSON
        /// array with one object per signature, in list order.
        /// </summary>
        private string SignData(List<SignInfo> signInfo, string orgName)
        {
            if (signInfo == null)
            {
                return string.Empty;
            }

            if (!signInfo.Any())
            {
                return string.Empty;
            }

            var result = new List<SignInfoParam>(signInfo.Count);

            foreach (var si in signInfo)
            {
                // Every entry gets the same organization name; the certificate validity date is
                // printed with the same pattern as the transaction dates.
                var param = new SignInfoParam
                {
                    SerialNumber = si.SerialNumber,
                    Position = si.SignerPosition,
                    OwnerName = si.Signer,
                    Organization = orgName,
                    CertValidityForPrint = si.CertValidityDate.ToString("dd.MM.yyyy HH:mm:ss")
                };

                result.Add(param);
            }
            // Relaxed escaping keeps non-ASCII text such as Cyrillic names unescaped, null
            // properties are left out, and the output is not indented.
            return JsonSerializerHelper.JsonSerializeWithSettings(result, new JsonSerializerOptions()
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                WriteIndented = false,
                IgnoreNullValues = true
            });
        }

        private async Task<string> LoadOrgAddress(int transCode, string boxName, string inn, string kpp)
        {
            // An address is returned only for Cyrovel, transaction code 1 and a box that is not a
            // representative. Every other case yields an empty string and makes no person lookup.
            if (!DepartmentType.Equals(ZalneTro.Departments.DepartmentType.Cyrovel) || transCode != 1
                || await _boxesRepo.IsRepresentative(boxName))
            {
                return string.Empty;
            }

            string address;

            // An inn longer than 10 characters selects the natural person lookup by inn alone;
            // otherwise a legal person is matched by inn and kpp. For example, 12 characters go to
            // the natural person repo and 10 go to the legal person repo. A null or empty inn also
            // takes the legal person path.
            if (!string.IsNullOrEmpty(inn) && inn.Length > 10)
            {
                address = (await _naturalPersonRepo.GetFirstWhereAsync(q => q.Inn == inn))?.Address;
            }
            else
            {
                address = (await _legalPersonRepo.GetFirstWhereAsync(q => q.Inn == inn && q.Kpp == kpp))?.Address;
            }

            // A missing person or a null address both become an empty string.
            return address ?? string.Empty;
        }

        /// <summary>
        /// Подготовить контент по переданному id транзакции
        /// </summary>
        /// <param name="transId">id транзакции</param>
        /// <param name="idInContainer">id документа в контейнере</param>
        /// <param name="isSign">Флаг требуется ли вернуть информацию о подписи в принимаемом контейнере</param>
        /// <returns>Результат получения контента</returns>
        /// <exception cref="WebModuleSystemException"></exception>
        private async Task<ContentFetchResult> PrepareContent(long transId, string idInContainer, bool isSign = false)
        {
            // Throws TransactionNotFoundException before extraction when the id has no row.
            var transaction = await GetTransaction(transId);

            await _packageFileExtractor.ExtractPackage(transaction.MessageId);

            // For example, MessageId "m1", id "d2" and department "x" give "api/x/content/m1/d2",
            // or "api/x/contentWithSign/m1/d2" with ".zip" added to the file name.
            return new ContentFetchResult
            {
                FileName = isSign
                    ? LoadFileNameFromDesc(transaction.TransCommonInfo, idInContainer) + ".zip"
                    : LoadFileNameFromDesc(transaction.TransCommonInfo, idInContainer),
                LoadedUrlPart = isSign
                    ? "api/" + DepartmentName + "/contentWithSign/" + transaction.MessageId + "/" + idInContainer
                    : "api/" + DepartmentName + "/content/" + transaction.MessageId + "/" + idInContainer
            };
        }

        /// <summary>
        /// Получить транзакцию в рамках процессинга
        /// </summary>
        /// <param name="transId">id транзакции</param>
        /// <returns>Транзакция в рамках процессинга</returns>
        private async Task<TTransInfo> GetTransaction(long transId)
        {
            var transaction = await _transactionsRepo.GetFirstWhereAsync(q => q.Id == transId);

            if (transaction == null)
            {
                throw new TransactionNotFoundException($"Транзакция с id [{transId}] не найдена в БД!");
            }

            return transaction;
        }

        /// <summary>
        /// Загрузить информацию о документе из json описания
        /// </summary>
        /// <param name="descDoc">Описание из транзакции</param>
        /// <param name="id">id документа</param>
        /// <returns>Информация о документе</returns>
        /// <exception cref="NotSupportedException"></exception>
        /// <exception cref="WebModuleSystemException"></exception>
        private DocumentInfo LoadDocById(string descDoc, string id)
        {
            // Only this lookup rejects an empty description up front; LoadFileNameFromDesc
            // deserializes without that check.
            if (string.IsNullOrEmpty(descDoc))
            {
                throw new NotSupportedException("Переданная информация не может быть распознана!");
            }

            var pkg = descDoc.JsonDeserialize<DocFlowTransInfo>();

            // The main document is checked first; among sub documents, the first one with a
            // matching id wins.
            if (pkg.TransactionInfo.MainDocumentInfo.IdIntoContainer.Equals(id))
            {
                return pkg.TransactionInfo.MainDocumentInfo;
            }

            var doc = pkg.TransactionInfo.SubDocumentInfos.FirstOrDefault(q => q.IdIntoContainer == id);

            if (doc == null)
            {
                throw new WebModuleSystemException($"Не удалось найти документ с id [{id}] в транзакции!");
            }

            return doc;
        }

        /// <summary>
        /// Загрузить имя файла по переданному json описанию
        /// </summary>
        /// <param name="descDoc">Описание</param>
        /// <param name="id">id файла</param>
        /// <returns>Имя файла</returns>
        /// <exception cref="WebModuleSystemException"></exception>
        private string LoadFileNameFromDesc(string descDoc, string id)
        {
            var pkg = descDoc.JsonDeserialize<DocFlowTransInfo>();

            // Same search order as LoadDocById, but only the file name is returned.
            if (pkg.TransactionInfo.MainDocumentInfo.IdIntoContainer == id)
            {
                return pkg.TransactionInfo.MainDocumentInfo.FileName;
            }

            var doc = pkg.TransactionInfo.SubDocumentInfos.FirstOrDefault(q => q.IdIntoContainer == id);

            if (doc == null)
            {
                throw new WebModuleSystemException($"Не удалось найти документ с id [{id}] в транзакции!");
            }

            return doc.FileName;

        }

        /// <summary>
        /// Генерация параметров для построения движения
        /// </summary>
        /// <param name="docFlow">Документооборот</param>
        /// <returns></returns>
        private async Task<DocCircInfoParams> PrepareParams(TDocFlow docFlow)
        {
            // Each transaction of the flow becomes one package, in the order the repository
            // returns them.
            var transactions = await _transactionsRepo.FindAllByWhereAsync(q => q.DocFlowId == docFlow.Id);

            // The flow's common state is taken from a progress object built from the stored
            // Progress value.
            var progress = _progressFactory.CreateProgress(docFlow.Progress);
            // Holds the transaction view descriptions for this flow type; every transaction code
            // in the flow must have one, or the loop throws.
            var tansViewInfo = DepartmentType.PrepareTransViewInfo(docFlow.DocFlowType);

            var result = new DocCircInfoParams
            {
                DocFlowId = docFlow.DocFlowId,
                DocFlowState = progress.DocFlowCommonState,
                Packages = new List<Package>()
            };

            // The department side carries only its code in AdditionalData, while the organization
            // side carries inn, kpp and name.
            var senderInfo = new Participant
            {
                AdditionalData = new Dictionary<string, string> {{"code", docFlow.DepartmentCode}}
            };

            var receiverInfo = new Participant
            {
                CompanyInfo = new CompanyInfo
                {
                    Kpp = docFlow.Kpp,
                    Inn = docFlow.Inn,
                    Name = docFlow.OrgName
                }
            };

            foreach (var info in transactions)
            {
                var transView = tansViewInfo.FirstOrDefault(q => q.TransCode == info.TransCode);

                if (transView == null)
                {
                    throw new WebModuleSystemException($"Не удалось найти описание транзакции для кода [{info.TransCode}]");
                }

                var packageInfo =new Package
                {
                    Title = transView.DisplayName
                };

                // For outgoing transactions the organization is the sender and the department the
                // receiver; incoming transactions use the reverse.
                if (transView.IsOut)
                {
                    packageInfo.Sender = receiverInfo;
                    packageInfo.Receiver = senderInfo;
                }
                else
                {
                    packageInfo.Sender = senderInfo;
                    packageInfo.Receiver = receiverInfo;
                }

                // GetMainDoc throws if the JSON, its TransactionInfo or its main document is
                // missing, which stops the whole package list.
                var mainDoc = GetMainDoc(info.TransCommonInfo);

                var mainDocInfo = new DocInfo
                {
                    FileName = mainDoc.FileName,
                };

                // Only transactions with code 1 get the derived class's additional data on their
                // main document.
                if (info.TransCode == 1)
                {
                    mainDocInfo.AdditionalData = GetAdditionalData(_webAppConfig, docFlow);
                }

                // Signatures are attached to the package, not to the main DocInfo.
                AppendSignInfo(packageInfo, mainDoc.SignInfos);
                packageInfo.MainDocInfo = mainDocInfo;

                result.Packages.Add(packageInfo);
            }

            return result;

        }

        /// <summary>
        /// Добавить информацию о подписи в результирующую сущность
        /// </summary>
        /// <param name="resObj">Результирующая сущность</param>
        /// <param name="signInfos">Информация о подписи</param>
        private void AppendSignInfo(Package resObj, List<SignInfo> signInfos)
        {
            // A null list leaves SignInfos unset, while an empty list assigns an empty collection.
            if (signInfos == null)
            {
                return;
            }

            resObj.SignInfos = new List<CommonHandler.Interface.DocCircInfo.Models.SignInfo>();

            foreach (var si in signInfos)
            {
                resObj.SignInfos.Add(new CommonHandler.Interface.DocCircInfo.Models.SignInfo
                {
                    DateOfSign = si.SignDate,
                    Thumbprint = string.IsNullOrEmpty(si.CertThumb) ? si.CertificateId : si.CertThumb,
                    IsValid = si.SignOk,
                    NotAfter = si.CertValidityDate,
                    Subject = si.Signer
                });
            }
        }

        /// <summary>
        /// Получить основной документ пакета в рамках транзакции в процессинге
        /// </summary>
        /// <param name="packageDescJson">Описание в формате json из бд по транзакции</param>
        /// <returns>Основной для транзакции документ</returns>
        /// <exception cref="WebModuleSystemException">Исключительная ситуация работы компонента</exception>
        /// <exception cref="WebSocketException">Исключительная ситуация работы с файлом</exception>
        private DocumentInfo GetMainDoc(string packageDescJson)
        {
            // Each of the three checks below throws with the raw JSON in its message, so a bad
            // description can be traced to its contents.
            var docTrans = packageDescJson.JsonDeserialize<DocFlowTransInfo>();
            if (docTrans == null)
            {
                throw new WebModuleSystemException(
                    $"Не удалось распарсить json описания транзакции из бд [{packageDescJson}]");
            }

            if (docTrans.TransactionInfo == null)
            {
                throw new WebSocketException($"Не удалось получить описание транзакций из [{packageDescJson}]");
            }

            if (docTrans.TransactionInfo.MainDocumentInfo == null)
            {
                throw new WebModuleSystemException(
                    $"Не удалось получить описание главного документа [{packageDescJson}]");
            }

            return docTrans.TransactionInfo.MainDocumentInfo;
        }
    }
}
