/*
 * Abstract base for department-specific reindexers, typed by a doc flow entity and its matching
 * transaction info. The constraint TTransInfo : TransInfoBase<TDocFlow> ties the transaction
 * repository to the same doc flow type as the doc flow repository. The base only stores the
 * injected repositories, container loader and result builder as protected fields for subclasses.
 * Each subclass names its department through DepartamentType, which the factory uses as a unique
 * key, and implements ReindexateAsync for a box name.
 */
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Reindexation;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.Preparer.Reindexation
{
    /// <summary>
    ///     Реиндексатор
    /// </summary>
    internal abstract class ReindexerBase<TDocFlow, TTransInfo> : IReindexer
        where TDocFlow : DocFlowBase
        where TTransInfo : TransInfoBase<TDocFlow>
    {
        /// <summary>
        ///     Репозиторий документооборотов
        /// </summary>
        protected readonly IDocFlowsRepo<TDocFlow> _docFlowsRepo;

        /// <summary>
        ///     Репозиторий док. потоков
        /// </summary>
        protected readonly ITransactionsRepo<TDocFlow, TTransInfo> _transactionsRepo;

        /// <summary>
        ///     Репозиторий файлов писем
        /// </summary>
        protected readonly IEmailFilesRepo _emailFilesRepo;

        /// <summary>
        ///     Загрузчик контейнера
        /// </summary>
        protected readonly IContainerLoader _containerLoader;

        /// <summary>
        ///     Сборщик результата
        /// </summary>
        protected readonly IMkResultBuilder _mkResultBuilder;

        /// <summary>
        ///     Департамент реиндексации
        /// </summary>
        public abstract DepartmentType DepartamentType { get; }

        /// <summary>
        /// DepartamentType must differ across all registered subclasses, or ReindexerFactory throws
        /// NotSupportedException while it is being built.
        /// </summary>
        public ReindexerBase(
            IDocFlowsRepo<TDocFlow> docFlowsRepo,
            ITransactionsRepo<TDocFlow, TTransInfo> transactionsRepo,
            IEmailFilesRepo emailFilesRepo,
            IContainerLoader containerLoader,
            IMkResultBuilder mkResultBuilder)
        {
            // The fields are assigned once here and are readonly, so subclasses share the same
            // instances for their whole lifetime.
            _docFlowsRepo = docFlowsRepo;
            _transactionsRepo = transactionsRepo;
            _emailFilesRepo = emailFilesRepo;
            _containerLoader = containerLoader;
            _mkResultBuilder = mkResultBuilder;
        }

        /// <summary>
        ///     Запуск реиндексатора
        /// </summary>
        public abstract Task ReindexateAsync(string boxName);
    }
}
