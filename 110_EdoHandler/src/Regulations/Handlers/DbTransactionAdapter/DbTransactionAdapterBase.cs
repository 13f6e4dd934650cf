using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Common.Interfaces.Models.Common;
using Common.Interfaces.Models.DocFlowTrans;
using Db.Interfaces.Entities.MainDb;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using EdoHandler.Regulations.Interfaces.Handlers.DbTransactionAdapter;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using Helper.Static.Common.Serialization;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.Regulations.Handlers.DbTransactionAdapter
{
    /// <summary>
    ///     Базовый класс адаптера для работы с БД, в части сохранения транзакции
    /// </summary>
    /// <typeparam name="TDocFlow"></typeparam>
    /// <typeparam name="TTransInfo"></typeparam>
    public abstract class DbTransactionAdapterBase<TDocFlow, TTransInfo> : IDbTransactionAdapterDep
        where TDocFlow : DocFlowBase
        where TTransInfo : TransInfoBase<TDocFlow>, new()
    {
        /// <summary>
        /// Репозиторий ДО
        /// </summary>
        protected readonly IDocFlowsRepo<TDocFlow> _docFlowsRepo;

        /// <summary>
        ///     Репозиторий транзакций ДО
        /// </summary>
        protected readonly ITransactionsRepo<TDocFlow, TTransInfo> _transactionsRepo;

        /// <summary>
        /// </summary>
        /// <param name="docFlowsRepo">Репозиторий ДО</param>
        /// <param name="transactionsRepo"></param>
        protected DbTransactionAdapterBase(
            IDocFlowsRepo<TDocFlow> docFlowsRepo,
            ITransactionsRepo<TDocFlow, TTransInfo> transactionsRepo)
        {
            _docFlowsRepo = docFlowsRepo;
            _transactionsRepo = transactionsRepo;
        }

        /// <inheritdoc />
        public abstract DepartmentType SupportDepartmentType { get; }

        /// <summary>
        ///     Создать модель для БД из входных параметров
        /// </summary>
        /// <param name="transInfo">Входная модель</param>
        /// <param name="originalDocFlow">Оригинальный ДО</param>
        /// <param name="mkResult">Результат обработки входного сообщения в МК</param>
        /// <returns></returns>
        protected virtual async Task<TTransInfo> CreateTransInfoAsync(
            TransInfo transInfo,
            TDocFlow originalDocFlow,
            IMkResultAdapter mkResult)
        {
            // If an answer type is given but no transaction of that type exists in this doc flow,
            // the lookup throws and no record is built.
            var transInfoDb = new TTransInfo
            {
                DocFlowId = originalDocFlow.Id,
                Date = transInfo.DbTransInfo.Date,
                TransCode = transInfo.DbTransInfo.TransactionType.GetCode(),
                CommonVersionInfo = ActualVersion(),

                DocFlowCommonId = transInfo.DbTransInfo.DocFlowId,
                AnswerId = await GetTransactionTypeOfAnswer(
                    originalDocFlow.Id,
                    transInfo.DbTransInfo.AnswerTransactionType),
                MessageInfo = GetActualMessageDbInfo(transInfo.ListMessageInfo),
                TransCommonInfo = GetTransactionInfo(transInfo.TransCommonInfo)
            };
            return transInfoDb;
        }

        /// <inheritdoc />
        public async Task<long> AddNewTransInfoAsync(TransInfo transInfo, IMkResultAdapter mkResult, string boxName, string messageId)
        {
            // A null or empty string id is rejected before any database query.
            if (string.IsNullOrEmpty(transInfo.DbTransInfo.DocFlowId))
            {
                throw new ArgumentException("Не передан строковый идентификатор ДО");
            }

            // The doc-flow type is derived from the transaction type, so the same string id in
            // another box or of another flow type does not match.
            var originalDocFlow = await _docFlowsRepo.GetFirstWhereAsync(q =>
                q.DocFlowId == transInfo.DbTransInfo.DocFlowId &&
                q.DocFlowType == transInfo.DbTransInfo.TransactionType.GetDocFlowType().GetCode() &&
                q.BoxName == boxName);

            // No transaction is inserted when the doc flow is missing; the ArgumentException is
            // the only result.
            if (originalDocFlow == null)
            {
                throw new ArgumentException(
                    $"В базе данных не найдено описания ДО с id [{transInfo.DbTransInfo.DocFlowId}] и типом ДО [{transInfo.DbTransInfo.TransactionType.GetDocFlowType().GetCode()}]");
            }

            var transInfoDb = await CreateTransInfoAsync(transInfo, originalDocFlow, mkResult);

            // This is set after CreateTransInfoAsync, so any MessageId chosen by an override is
            // replaced by the caller's value.
            transInfoDb.MessageId = messageId;

            //сохраняем
            await _transactionsRepo.InsertAsync(transInfoDb);

            // Id is read only after InsertAsync, so the key is whatever the insert left on the
            // entity.
            return transInfoDb.Id;
        }

        /// <summary>
        /// Добавить новую транзакцию
        /// </summary>
        /// <param name="dbTransInfo">Информация о транзакции, которую получена из входящего сообщения</param>
        /// <param name="mkResult">Результат обработки сообщения в МК</param>
        /// <param name="boxName">Короткое имя ящика, для которого была получена транзакция</param>
        /// <param name="messageId">Уникальный идентификатор сообщения из МК</param>
        /// <returns></returns>
        public async Task<long> AddNewTransInfoAsync(DbTransInfo dbTransInfo, IMkResultAdapter mkResult, string boxName, string messageId)
        {
            // Only DbTransInfo is filled in; ListMessageInfo and TransCommonInfo keep TransInfo's
            // own defaults.
            var docFlowTransInfo = new TransInfo
            {
                DbTransInfo = dbTransInfo
            };

            return await AddNewTransInfoAsync(docFlowTransInfo, mkResult, boxName, messageId);
        }

        /// <summary>
        ///     Получение id записи типа транзакции
        /// </summary>
        /// <param name="docFlowId"></param>
        /// <param name="transactionType"></param>
        /// <returns>long-идентификатор транзакции</returns>
        protected async Task<long?> GetTransactionTypeOfAnswer(long docFlowId, TransactionType transactionType)
        {
            // A null answer type means no answer link, and AnswerId stays null.
            if (transactionType == null) return null;
            TTransInfo transInfo = await GetTransaction(docFlowId, transactionType);
            // GetTransaction throws when nothing matches, so transInfo is never null here.
            return transInfo.Id;
        }

        /// <summary>
        ///     Проставление id ответной транзакции
        /// </summary>
        /// <param name="docFlowId"></param>
        /// <param name="transactionType"></param>
        /// <param name="answerTransactionType"></param>
        public async Task AppendTransByAnswer(string docFlowId, TransactionType transactionType, TransactionType answerTransactionType)
        {
            // Both transactions must already exist. The string overload matches DocFlowCommonId
            // and code with no box filter, and it takes the first matching row.
            TTransInfo transInfo = await GetTransaction(docFlowId, transactionType);
            TTransInfo answerTrans = await GetTransaction(docFlowId, answerTransactionType);
            await AppendTransByAnswer(transInfo, answerTrans);
        }

        /// <summary>
        /// Проставление id ответной транзакции
        /// </summary>
        /// <param name="docFlowId"></param>
        /// <param name="transactionType"></param>
        /// <param name="answerTransactionType"></param>
        public async Task AppendTransByAnswer(long docFlowId, TransactionType transactionType, TransactionType answerTransactionType)
        {
            // This overload matches on DocFlowId, the numeric key of the doc flow record, not on
            // the string id.
            TTransInfo transInfo = await GetTransaction(docFlowId, transactionType);
            TTransInfo answerTrans = await GetTransaction(docFlowId, answerTransactionType);
            await AppendTransByAnswer(transInfo, answerTrans);
        }

        /// <summary>
        /// Добавить транзакцию, как ответ на другую
        /// </summary>
        /// <param name="parentTransactionId">Идентификатор транзакции для которой проставляется ответ</param>
        /// <param name="answerTransactionId">Идентификатор ответной транзакции</param>
        public async Task AppendTransByAnswerAsync(long parentTransactionId, long answerTransactionId)
        {
            // A missing parent throws. The answer id is stored as given, without a lookup.
            var transInfo = await _transactionsRepo.GetFirstWhereAsync(q => q.Id == parentTransactionId) ??
                throw new Exception($"Не удалось найти транзакцию с id {parentTransactionId}");

            transInfo.AnswerId = answerTransactionId;
            await _transactionsRepo.UpdateAsync(transInfo);
        }

        /// <summary>
        /// Обновить состояние транзакции
        /// </summary>
        /// <param name="transactionId">Id транзакции</param>
        /// <param name="state">Состояние ДО</param>
        public virtual Task UpdateTransState(long transactionId, DocFlowState state)
        {
            // The base adapter does nothing here; a derived adapter has to override this for state
            // to change.
            return Task.CompletedTask;
        }

        private async Task AppendTransByAnswer(TTransInfo transInfo, TTransInfo answerTrans)
        {
            // Any earlier AnswerId is overwritten.
            transInfo.AnswerId = answerTrans.Id;
            await _transactionsRepo.UpdateAsync(transInfo);
        }

        public async Task AppendTransMessage(string docFlowId, TransactionType transactionType, List<MessageInfo> messageInfo)
        {
            TTransInfo transInfo = await GetTransaction(docFlowId, transactionType);
            await AppendTransMessage(transInfo, messageInfo);
        }

        /// <summary>
        ///     Заполняет информацию о сообщениях в транзакции ДО
        /// </summary>
        /// <param name="transactionId">Идентификатор транзакции для которой нужно добавить информацию о сообщениях</param>
        /// <param name="messageInfo">Информация о сообщениях</param>
        public async Task AppendTransMessage(long transactionId, List<MessageInfo> messageInfo)
        {
            var transInfo = await GetTransaction(q => q.Id == transactionId);
            await AppendTransMessage(transInfo, messageInfo);
        }

        public async Task AppendTransMessage(long docFlowId, TransactionType transactionType, List<MessageInfo> messageInfo)
        {
            TTransInfo transInfo = await GetTransaction(docFlowId, transactionType);
            await AppendTransMessage(transInfo, messageInfo);
        }

        /// <summary>
        ///     Заполняет информацию о сообщениях в транзакции ДО
        /// </summary>
        private async Task AppendTransMessage(TTransInfo transInfo, List<MessageInfo> messageInfo)
        {
            // The message list is replaced, not merged, and a null list stores an empty string.
            // The version is refreshed along with it.
            transInfo.MessageInfo = GetActualMessageDbInfo(messageInfo);
            transInfo.CommonVersionInfo = ActualVersion();

            await _transactionsRepo.UpdateAsync(transInfo);
        }

        /// <summary>
        ///     Получить актуальную версию модели DbTransInfo
        /// </summary>
        /// <returns></returns>
        protected string ActualVersion()
        {
            // The same version string is written to CommonVersionInfo, to the message JSON and to
            // the transaction info JSON, so changing it changes all three.
            return 1.ToString();
        }

        /// <summary>
        ///     Получить актуальную версию информации о сообщениях транзакции ДО
        /// </summary>
        /// <returns></returns>
        protected string GetActualMessageDbInfo(IList<MessageInfo> messageInfo)
        {
            // A null list gives an empty string rather than JSON. An empty list still gives a JSON
            // object with an empty list.
            if (messageInfo == null) return string.Empty;

            var msgDbInfo = new MessageDbInfo
            {
                Version = ActualVersion(),
                MessageInfo = messageInfo.ToList()
            };

            return JsonSerializerHelper.JsonSerialize(msgDbInfo, true);
        }

        private async Task<TTransInfo> GetTransaction(string docFlowId, TransactionType transactionType)
        {
            TTransInfo transInfo = await GetTransaction(q =>
                q.DocFlowCommonId == docFlowId &&
                q.TransCode == transactionType.GetCode());

            return transInfo;
        }

        private async Task<TTransInfo> GetTransaction(long docFlowId, TransactionType transactionType)
        {
            TTransInfo transInfo = await GetTransaction(q =>
                q.DocFlowId == docFlowId &&
                q.TransCode == transactionType.GetCode());

            return transInfo;
        }

        private async Task<TTransInfo> GetTransaction(Expression<Func<TTransInfo, bool>> match)
        {
            // Only the first match is returned, so when several rows share a doc flow and code,
            // only one is read or updated.
            var transInfo = await _transactionsRepo.GetFirstWhereAsync(match);
            if (transInfo == null)
                throw new Exception("Не удалось найти транзакцию по переданным параметрам!");

            return transInfo;
        }

        /// <summary>
        ///     Получить информацию о транзакции в виде сериализованной строки
        /// </summary>
        /// <returns></returns>
        protected virtual string GetTransactionInfo(DocFlowTransInfo docFlowTransInfo)
        {
            // This sets Version on the caller's object before serializing it.
            docFlowTransInfo.Version = ActualVersion();
            return JsonSerializerHelper.JsonSerialize(docFlowTransInfo, true);
        }

        /// <summary>
        ///     Удаление информации о сообщениях и ее инициалицация
        /// </summary>
        /// <returns></returns>
        public async Task RemoveMessage(string docFlowId, TransactionType transactionType)
        {
            TTransInfo transInfo = await GetTransaction(docFlowId, transactionType);
            await RemoveMessage(transInfo);
        }

        /// <summary>
        ///     Удаление информации о сообщениях и ее инициалицация
        /// </summary>
        /// <returns></returns>
        public async Task RemoveMessage(int docFlowId, TransactionType transactionType)
        {
            // The int id widens to long, so the lookup goes by the numeric DocFlowId key.
            TTransInfo transInfo = await GetTransaction(docFlowId, transactionType);
            await RemoveMessage(transInfo);
        }

        /// <summary>
        ///     Удаление информации о сообщениях и ее инициалицация
        /// </summary>
        /// <returns></returns>
        private async Task RemoveMessage(TTransInfo transInfo)
        {
            // The cleared value is the literal empty JSON object with no Version field, unlike the
            // empty string stored for a null list. CommonVersionInfo is left as it was.
            transInfo.MessageInfo = "{}";
            await _transactionsRepo.UpdateAsync(transInfo);
        }
    }
}
