using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Base;
using EdoConverter.Interfaces;
using EdoConverter.Models;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.DbDocFlowsAdapter;
using EdoHandler.Regulations.Interfaces.Handlers.DbTransactionAdapter;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;
using EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers;
using EdoHandler.MessageHandler.Preparer;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Common;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace EdoConverter.Base
{
    /// <summary>
    /// Base converter for one department's document flows: TEntity is the stored record to migrate,
    /// TDocFlow the flow row whose group is changed after each email.
    /// </summary>
    public abstract class EdoConverterBase<TDocFlow, TEntity> : IEdoConverter<TDocFlow>
        where TDocFlow : DocFlowBase
        where TEntity : class, IConvertedDocFlow
    {
        protected readonly IConverterDataService DataService;
        protected readonly IDocFlowsRepo<TDocFlow> DocFlowRepo;

        private readonly IDbDocFlowsAdapterFactory _docFlowsAdapterFactory;
        private readonly IContainerLoader _loader;
        private readonly ILogger<EdoConverterBase<TDocFlow, TEntity>> _logger;
        private readonly IMkResultBuilder _mkResultBuilder;
        private readonly IDbTransactionAdapterFactory _transactionAdapterFactory;

        /// <summary>
        /// Replaced on every ConvertAsync call by InitFactories, so they are null until the first
        /// run.
        /// </summary>
        private IDbDocFlowAdapter _docFlowAdapter;
        private IDbTransactionAdapter _transactionAdapter;
        private readonly IDirectionInfoGeneratorFactory _directionInfoGeneratorFactory;

        private readonly ITransactionDocumentsContentReplaceService _transactionDocumentsContentReplaceService;
        protected readonly IDbDocFlowTransactionManagerFactory DbDocFlowTransactionsManagerFactory;

        /// <summary> Токен отмены для прерывания текущей работы конвертера. </summary>
        public CancellationToken CancellationToken { get; set; } = CancellationToken.None;

        protected EdoConverterBase(
            ILogger<EdoConverterBase<TDocFlow, TEntity>> logger,
            IConverterDataService dataService,
            IContainerLoader loader,
            IMkResultBuilder mkResultBuilder,
            IDbTransactionAdapterFactory transactionAdapterFactory,
            IDbDocFlowsAdapterFactory docFlowsAdapterFactory,
            IDocFlowsRepo<TDocFlow> docFlowRepo,
            IDirectionInfoGeneratorFactory directionInfoGeneratorFactory,
            IDbDocFlowTransactionManagerFactory dbDocFlowTransactionsManagerFactory,
            ITransactionDocumentsContentReplaceService transactionDocumentsContentReplaceService
            )
        {
            _logger = logger;
            DataService = dataService;
            _loader = loader;
            _mkResultBuilder = mkResultBuilder;
            _transactionAdapterFactory = transactionAdapterFactory;
            _docFlowsAdapterFactory = docFlowsAdapterFactory;
            DocFlowRepo = docFlowRepo;
            _directionInfoGeneratorFactory = directionInfoGeneratorFactory;
            DbDocFlowTransactionsManagerFactory = dbDocFlowTransactionsManagerFactory;

            _transactionDocumentsContentReplaceService = transactionDocumentsContentReplaceService;
        }

        /// <summary> Департамент, для обработки ДО. </summary>
        protected abstract ZalneTro.Abstractions.Abstract.DepartmentType DepartmentType { get; }

        /// <summary> Основные документы обрабатываемыей группы ДО. </summary>
        public abstract int[] MainDocuments { get; }

        /// <summary> Получить все типы транзакций связанных с ответом для указанного типа ДО. </summary>
        /// <param name="docFlowType"> Тип ДО. </param>
        /// <returns> Список типов транзакций. </returns>
        protected abstract ICollection<ZalneTro.Abstractions.Abstract.TransactionType> GetTransactionsWithAnswer(ZalneTro.Abstractions.Abstract.DocFlowType docFlowType);

        /// <summary> Запуск конвертации всех данных необходимых обрабатываемой группе ДО. </summary>
        /// <returns> True - если конвертация прошла успешно. </returns>
        public async Task<bool> ConvertAsync()
        {
            var docItems = await DataService.GetDataAsync<TEntity>();
            return await ConvertAsync(docItems);
        }

        /// <summary> Запуск конвертации по определенному идентификатору. </summary>
        /// <param name="docFlowId"> Идентификатор ДО. </param>
        /// <returns> True - если конвертация прошла успешно. </returns>
        public async Task<bool> ConvertAsync(string docFlowId)
        {
            // A single record goes through the same path as a full run, including the empty-input
            // and cancellation rules.
            var docItem = await DataService.GetAsync<TEntity>(docFlowId);
            return await ConvertAsync(new[] { docItem });
        }

        /// <summary> Запуск конвертации. </summary>
        /// <param name="items"> Сущности к конвертации. </param>
        /// <returns> True - если конвертация прошла успешно. </returns>
        protected async Task<bool> ConvertAsync(ICollection<TEntity> items)
        {
            // Must run before any email is converted, since ConvertEntityAsync and
            // AppendTransByAnswerAsync use the adapters chosen here for DepartmentType.
            InitFactories();

            _logger.LogInformation("Начало работы конвертора " + GetType().Name);

            ThrowIfCancellationRequested();

            // An empty input returns false, while a non-empty one returns true even if some
            // records or emails failed.
            if (!items.Any())
            {
                _logger.LogInformation("Возврат по причине отсутствия данных для конвертирования");
                return false;
            }

            foreach (var item in items)
            {
                _logger.LogInformation($"============================================ Конвертирование ДО [{item.DocFlowId}]");
                ThrowIfCancellationRequested();

                var emails = await DataService.GetEmailAsync(item.DocFlowId);
                if (await CanConvertAsync(item, emails))
                {
                    _logger.LogInformation($"Колличество писем для конвертации {emails.Count}");
                    foreach (var email in OrderEmails(emails))
                    {
                        ThrowIfCancellationRequested();

                        // Emails already converted successfully are skipped, so a repeated run
                        // only retries the rest.
                        if (email.Converted == ConvertedState.Success.Value())
                            continue;

                        _logger.LogInformation($"Обрабатываем письмо с id={email.Id}");

                        var file = await DataService.GetEmailFileAsync(email.Id);
                        // An email without a file is marked invalid and skipped, which also keeps
                        // the record from being marked converted.
                        if (file == null)
                        {
                            await DataService.SetInvalidConvertedAsync<Emails>(email);
                            continue;
                        }
                        _logger.LogInformation($"========{item.DocFlowId} Email docType={email.DocType}");
                        var state = await ConvertEntityAsync(item, email, file);
                        await DataService.SetConvertedAsync<Emails>(state, email);
                        _logger.LogInformation($"========{item.DocFlowId} Завершили обработку письма с id={email.Id} с статусом {state.Value()}");
                    }

                    // The record is marked converted only when every email ended as Success; an
                    // Except, Exception or invalid email leaves it unmarked.
                    if (emails.Any(x => x.Converted != ConvertedState.Success.Value()))
                        continue;

                    await DataService.SetSuccessConvertedAsync(item);
                }
            }

            return true;
        }

        /// <summary>
        /// By default no flow type is excluded from conversion.
        /// </summary>
        protected virtual bool DocFlowExceptConvert(ZalneTro.Abstractions.Abstract.DocFlowType docFlowType)
        {
            return false;
        }

        /// <summary> Упорядочить письма для конвертации. </summary>
        protected virtual ICollection<Emails> OrderEmails(ICollection<Emails> emails)
            => emails;

        /// <summary> Переопределить конвертацию письма. </summary>
        /// <param name="item">контакт, который преобразуют в домен</param>
        /// <param name="email">письмо которое преобразуют в домен</param>
        /// <param name="emailFile">файл письма, который преобразуют в домен</param>
        /// <returns>Результат конвертирования</returns>
        protected virtual async Task<ConvertedState> ConvertEntityAsync(TEntity item, Emails email, EmailFile emailFile)
        {
            // Any exception, including the cancellation check inside this block, is logged and
            // turned into ConvertedState.Exception, so a cancel during one email marks that email
            // as failed and the outer loop stops at its next check.
            try
            {
                ThrowIfCancellationRequested();

                var container = await LoadContainerAsync(emailFile);
                // An excluded flow type returns Except before validation and before anything is
                // written for this email.
                if (DocFlowExceptConvert(container.Package.DocFlowType))
                    return ConvertedState.Except;

                var mkResult = await GetMkResultAsync(container, item.DocFlowId);

                var boxName = GetBoxName(item);
                var directionInfo = await _directionInfoGeneratorFactory.GetGenerator(DepartmentType).GenerateDirectionAsync(
                    boxName: boxName,
                    container: container.Package);

                var transactionManager = DbDocFlowTransactionsManagerFactory.CreateTransactionManager(
                    container: container,
                    resultAdapter: mkResult,
                    directionInfo: directionInfo);

                // Transaction info is prepared from the email date before any transaction is
                // written for the flow.
                var transInfo = await transactionManager.PrepareTransInfoAsync(email.DateOf);

                await transactionManager.AddDocFlowFirstTransactions(boxName, email.DateOf);
                await _docFlowAdapter.MakeVisible(container.Package.DocFlowType, container.Package.DocFlowId, boxName);

                // The id returned here, not the id of the email record, is what post-processing
                // receives.
                var emailId = await transactionManager.AddTransInfoAsync(transInfo, emailFile.EmailId);

                var docType = transInfo.TransCommonInfo.TransactionInfo.MainDocumentInfo.DocumentType;

                await transactionManager.PostProcessContainerAsync(transInfo, emailId, boxName);
                // The flow is marked as read in the box after its transactions are stored.
                await _docFlowAdapter.ChangeReadStatus(container.Package.DocFlowType, container.Package.DocFlowId, true, boxName);

                await AppendTransByAnswerAsync(container.Package.DocFlowType, container.Package.DocFlowId);

                await AfterConvertHandlerAsync(container, item, boxName);

                return ConvertedState.Success;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                return ConvertedState.Exception;
            }
        }

        /// <summary> Загрузить контейнер из файла. </summary>
        /// <returns> Загруженный контейнер. </returns>
        protected virtual async Task<IContainer> LoadContainerAsync(EmailFile emailFile)
        {
            // The container is loaded from the stored bytes as incoming, whatever side originally
            // sent it.
            var stream = new MemoryStream(emailFile.Content);
            var container = await _loader.LoadUnpackedContainer(
                containerName: emailFile.FileName,
                stream: stream,
                direction: LoadContainerDirection.Incoming);

            _logger.LogInformation(
                $"Открыли контейнер: {container.ContainerName}, " +
                 $"docFlowId={container.Package.DocFlowId}, " +
                 "транзакция: " +
                 $"Id={container.Package.TransactionType.GetCode()}, " +
                 $"Name={container.Package.TransactionType.Name}");

            return container;
        }

        /// <summary> Получить результат проверки сообщения. </summary>
        /// <param name="container"> Контейнер с документами для проверки. </param>
        /// <param name="docFlowId"> Идентификатор ДО. </param>
        /// <returns> Адаптер для получения результата проверки. </returns>
        protected virtual async Task<IMkResultAdapter> GetMkResultAsync(IContainer container, string docFlowId)
        {
            IContainer replaceResult = null;

            // The checker gets the container with replaced content when the service supports this
            // transaction type, otherwise the container as loaded.
            if (_transactionDocumentsContentReplaceService.IsSupported(container.Package.TransactionType))
            {
                replaceResult = await _transactionDocumentsContentReplaceService.Replace(container, docFlowId);
            }

            _logger.LogInformation("Получаем результат от МК");
            return await _mkResultBuilder.BuildAsync(replaceResult ?? container, false, true);
        }

        /// <summary>
        /// Добавить транзакции с ответом для указанного типа ДО.
        /// </summary>
        /// <param name="docFlowType"> Тип ДО. </param>
        /// <param name="docFlowId"> Идентификатор ДО. </param>
        protected virtual async Task AppendTransByAnswerAsync(ZalneTro.Abstractions.Abstract.DocFlowType docFlowType, string docFlowId)
        {
            var transactions = GetTransactionsWithAnswer(docFlowType);
            // A failure on one answer transaction is logged as a warning and does not stop the
            // others or fail the email.
            foreach (var transaction in transactions)
            {
                try
                {
                    await _transactionAdapter.AppendTransByAnswer(docFlowId, transaction, transaction.AnswerTransactionType);
                }
                catch (Exception ex)
                {
                    _logger.LogWarning(ex, $"Ошибка: {ex.Message} при обработке docFlow {docFlowId}, " +
                                                                      $"департамент {transaction.GetDepartmentType().Name}," +
                                                                      $"ДО {transaction.GetDocFlowType().Name} транзакции {transaction.Name} с ответом {transaction.AnswerTransactionType?.Name}");
                }
            }
        }

        /// <summary>
        /// Обработка действий после конвертирования.
        /// </summary>
        /// <param name="container"> Отконвертированный контейнер. </param>
        /// <param name="item"> Конвертированная сущность. </param>
        /// <param name="boxName"> Имя ящика управления, в котором хранится ДО. </param>
        protected virtual async Task AfterConvertHandlerAsync<TEntityOld>(IContainer container, TEntityOld item, string boxName)
            where TEntityOld : class, IConvertedDocFlow
        {
            // Errors while changing the group are only logged, so the email still counts as
            // Success.
            try
            {
                // The flow is set to group 1 for the box it was converted into.
                await ChangeGroupAsync(DocFlowRepo, container.Package.DocFlowId, 1,
                    boxName);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }
        }

        /// <summary> Получить имя ящика АИС, который обрабатывает данное ДО соответствующей сущности. </summary>
        /// <param name="entity"> Сущность ДО. </param>
        protected abstract string GetBoxName(TEntity entity);

        /// <summary> Проверка на возможность преобразования сущности ДО. </summary>
        /// <param name="entity"> Сущность ДО. </param>
        /// <param name="emails"> Письма, для загрузки контейнеров. </param>
        protected virtual async Task<bool> CanConvertAsync(TEntity entity, ICollection<Emails> emails)
        {
            // All is true for an empty list, so a record with no emails is marked invalid here
            // along with its emails, just as when none of them carries a main document type.
            if (emails.All(x => !MainDocuments.Contains(x.DocType)))
            {
                await DataService.SetInvalidConvertedAsync(entity);
                await DataService.SetInvalidConvertedAsync(emails);
                return false;
            }

            //Обработка статуса Ending
            if (emails.Any(x => x.Converted == ConvertedState.Ending.Value()))
                return true;

            //Обработка статуса Exception
            if (emails.Any(x => x.Converted == ConvertedState.Exception.Value()))
            {
                await DataService.SetInvalidConvertedAsync(entity);
                return false;
            }

            // Otherwise there is nothing left to convert, so the record is marked converted
            // without loading any container, and false keeps the caller from entering the email
            // loop.
            await DataService.SetSuccessConvertedAsync(entity);
            return false;
        }

        /// <summary> Инициализация фабрик. </summary>
        private void InitFactories()
        {
            _docFlowAdapter = _docFlowsAdapterFactory.GetProvider(DepartmentType);
            _transactionAdapter = _transactionAdapterFactory.GetAdapter(DepartmentType);
        }

        /// <summary> Смена принадлежности ДО к определённой группе. </summary>
        /// <param name="docFlowRepo"> Репозиторий ДО. </param>
        /// <param name="docFlowId"> Идентификатор конкретного ДО. </param>
        /// <param name="group"> Группа к которой будет относиться ДО. </param>
        /// <param name="boxName"> Ящик управления, для которого меняется группа. </param>
        private async Task ChangeGroupAsync(IDocFlowsRepo<TDocFlow> docFlowRepo, string docFlowId, int group, string boxName)
        {
            // The flow is looked up by both id and box name; no match throws, which the caller
            // only logs.
            var item = await docFlowRepo.GetFirstWhereAsync(q => q.DocFlowId == docFlowId && q.BoxName == boxName);
            if (item == null)
            {
                throw new ArgumentException($"По переданному docFlowId  [{docFlowId}] не найдено ДО для установки группы!");
            }

            item.GroupId = group;
            await docFlowRepo.UpdateAsync(item);
        }

        /// <summary> Выбрасывает исключение, если запрошена отмена. </summary>
        private void ThrowIfCancellationRequested() => CancellationToken.ThrowIfCancellationRequested();
    }
}
