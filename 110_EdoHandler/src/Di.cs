/*
 * Registers the message-handling pipeline in a Microsoft dependency injection service collection:
 * repositories, handlers, generators, factories and the facades that sit on top of them.
 * AddEdoHandler is the single entry point. It chains the other Add methods, and each of them
 * returns the same collection it was given, so the calls can be strung together. Most areas follow
 * one pattern: per-department implementations go into a list through TryAddEnumerable, and a
 * factory is registered next to that list with a plain Add call. Nothing is built here; lifetimes
 * and lists take effect only once the provider is built and services are resolved.
 */
using Db.Common.Repo.MainDb.Fns;
using Db.Common.Repo.MainDb.Fss;
using Db.Common.Repo.MainDb.Pfr;
using Db.Common.Repo.MainDb.Cyrovel;
using Db.Common.Repo.MainDb.Rpn;
using Db.Common.Repo.MainDb.SocFund;
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using Db.Interfaces.MainDb.Repo.Fns;
using Db.Interfaces.MainDb.Repo.Fss;
using Db.Interfaces.MainDb.Repo.OldRpn;
using Db.Interfaces.MainDb.Repo.OldStat;
using Db.Interfaces.MainDb.Repo.Pfr;
using EdoHandler.MessageHandler.Common;
using EdoHandler.MessageHandler.DbDocFlowTransactionManagers;
using EdoHandler.MessageHandler.Interface;
using EdoHandler.MessageHandler.Interface.Common;
using EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers;
using EdoHandler.MessageHandler.Interface.Factories.InputHandler;
using EdoHandler.MessageHandler.Interface.Factories.InputHandler.ConvertChecker;
using EdoHandler.MessageHandler.Interface.Factories.OutputHandler;
using EdoHandler.MessageHandler.Interface.Factories.Preparer;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ContainerCertificateManager;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentErrorHandlers;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentGenerators;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor.PostProcessors;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ExportFolder;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssSickLeaveInfoInserter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Header;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Header.Data;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Managers;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ReadingConfirmationContainerSender;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Reindexation;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.SupportServices;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionReplacementHandler;
using EdoHandler.MessageHandler.InputHandler;
using EdoHandler.MessageHandler.InputHandler.ConvertChecker;
using EdoHandler.MessageHandler.InputHandler.DecryptCerts;
using EdoHandler.MessageHandler.OutputHandler;
using EdoHandler.MessageHandler.Preparer;
using EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking;
using EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.Fss;
using EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.Interfaces;
using EdoHandler.MessageHandler.Preparer.Container;
using EdoHandler.MessageHandler.Preparer.Container.ContainerHandler;
using EdoHandler.MessageHandler.Preparer.ContainerCertificateManager;
using EdoHandler.MessageHandler.Preparer.DbDocFlowAdapter.Data;
using EdoHandler.MessageHandler.Preparer.Description;
using EdoHandler.MessageHandler.Preparer.Description.FssDescriptionGenerators;
using EdoHandler.MessageHandler.Preparer.Description.ReportDescription;
using EdoHandler.MessageHandler.Preparer.DocumentErrorHandlers;
using EdoHandler.MessageHandler.Preparer.DocumentGenerators;
using EdoHandler.MessageHandler.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Preparer.DocumentsProcessor.PostProcessors;
using EdoHandler.MessageHandler.Preparer.DocumentsProcessor.Unformal;
using EdoHandler.MessageHandler.Preparer.ExportFolder;
using EdoHandler.MessageHandler.Preparer.FssMessageProcessor;
using EdoHandler.MessageHandler.Preparer.FssSickLeaveInfoInserter;
using EdoHandler.MessageHandler.Preparer.Header;
using EdoHandler.MessageHandler.Preparer.Header.Data;
using EdoHandler.MessageHandler.Preparer.Managers;
using EdoHandler.MessageHandler.Preparer.ReadingConfirmationContainerSender;
using EdoHandler.MessageHandler.Preparer.Reindexation;
using EdoHandler.MessageHandler.Preparer.SupportServices;
using EdoHandler.MessageHandler.Preparer.TransactionInfo;
using EdoHandler.MessageHandler.Preparer.TransactionReplacementHandler;
using EdoHandler.MessageHandlerFacade;
using EdoHandler.MessageHandlerFacade.Interface;
using EdoHandler.Regulations.Excluders;
using EdoHandler.Regulations.Factories.Enums;
using EdoHandler.Regulations.Factories.Handlers;
using EdoHandler.Regulations.Handlers.DbDocFlowsAdapter;
using EdoHandler.Regulations.Handlers.DbTransactionAdapter;
using EdoHandler.Regulations.Handlers.DescGenerator;
using EdoHandler.Regulations.Handlers.DescGenerator.Fss;
using EdoHandler.Regulations.Handlers.DescGenerator.Rpn;
using EdoHandler.Regulations.Handlers.DescGenerator.SocFund;
using EdoHandler.Regulations.Handlers.HeaderGenerator;
using EdoHandler.Regulations.Handlers.LocationFinder;
using EdoHandler.Regulations.Handlers.MkResult;
using EdoHandler.Regulations.Handlers.PackageNameParser;
using EdoHandler.Regulations.Handlers.PackageNameParser.Internal;
using EdoHandler.Regulations.Handlers.PackageSubject;
using EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.ConfirmationOfTheMainEconomicActivity;
using EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.MessageRequest;
using EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.Notification;
using EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.Report;
using EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.RequestSickLeave;
using EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.SickLeave;
using EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.Subscription;
using EdoHandler.Regulations.Handlers.SubjectGenerator.PfrSubjectGenerator.ReportEfs;
using EdoHandler.Regulations.Handlers.SubjectGenerator.RpnSubjectGenerator.Letter;
using EdoHandler.Regulations.Handlers.SubjectGenerator.RpnSubjectGenerator.Report;
using EdoHandler.Regulations.Handlers.SubjectGenerator.StatSubjectGenerator.LetterAgencyFSGS;
using EdoHandler.Regulations.Handlers.SubjectGenerator.StatSubjectGenerator.LetterRespondent;
using EdoHandler.Regulations.Handlers.SubjectGenerator.StatSubjectGenerator.Report;
using EdoHandler.Regulations.Handlers.UserRequests;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Fss;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Rpn;
using EdoHandler.Regulations.Interfaces.Excluders;
using EdoHandler.Regulations.Interfaces.Factories.Enums;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.DbDocFlowsAdapter;
using EdoHandler.Regulations.Interfaces.Handlers.DbTransactionAdapter;
using EdoHandler.Regulations.Interfaces.Handlers.DescGenerator;
using EdoHandler.Regulations.Interfaces.Handlers.HeaderGenerator;
using EdoHandler.Regulations.Interfaces.Handlers.LocationFinder;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser;
using EdoHandler.Regulations.Interfaces.Handlers.PackageSubject;
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;
using EdoHandler.Services.Impl;
using EdoHandler.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using DbDocFlowAdapterDataGenerator = EdoHandler.MessageHandler.Preparer.DbDocFlowAdapter.DbDocFlowAdapterDataGenerator;
using DbDocFlowAdapterDataGeneratorFactory = EdoHandler.MessageHandler.Preparer.DbDocFlowAdapter.Data.DbDocFlowAdapterDataGeneratorFactory;
using DocumentPostProcessorFactory = EdoHandler.MessageHandler.Preparer.DocumentsProcessor.PostProcessors.DocumentPostProcessorFactory;
using IDbDepDocFlowAdapterDataGeneratorDep = EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter.IDbDepDocFlowAdapterDataGeneratorDep;
using IDbDocFlowAdapterDataGenerator = EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter.IDbDocFlowAdapterDataGenerator;
using IDbDocFlowAdapterDataGeneratorFactory = EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter.IDbDocFlowAdapterDataGeneratorFactory;

namespace EdoHandler
{
    /// <summary>
    /// регистратор выполнения запросов к интерфейсу
    /// </summary>
    public static class Di
    {
        /// <summary>
        /// Calling this twice on one collection does not act the same for every registration. Plain
        /// Add registrations are appended again, so an IEnumerable of such a service yields two
        /// entries, while single resolution still returns the last one. TryAddEnumerable entries
        /// are skipped the second time, because that call adds nothing when the same service type
        /// and implementation type pair already exists.
        /// </summary>
        public static IServiceCollection AddEdoHandler(this IServiceCollection serviceCollection)
        {
            // The inner call runs first. AddRepos registers the repositories, then the collection
            // goes to ZalneTro.Di.AddContainerProcessors, and the chain continues on what that
            // call returns. For different service types the order does not matter, because nothing
            // is resolved until the provider is built. It matters only when two plain Add calls
            // target the same service type: the later one wins for single resolution. The four
            // facades at the end are singletons, while the handlers registered earlier are mostly
            // scoped. A singleton cannot take a scoped service through its constructor, and with
            // scope validation on, the provider throws when building it. A singleton that needs a
            // scoped handler has to create a scope to get one.
            ZalneTro.Di.AddContainerProcessors(serviceCollection
                .AddRepos())
                .AppendSupportInterface()
                .AddOutputHandler()
                .AddMessageHeaderGenerator()
                .AddDescGenerators()
                .AddSubjectGenerator()
                .AddDbDocFlowAdapters()
                .AddPackageNameParser()
                .AddDbTransactionAdapter()
                .AddIdentifyGenerators()
                .AddPackageSubjectGenerators()
                .AddLocationFinders()
                .AddConvertChecker()
                .AddFssDocsHandlers()
                .AddManagerFactory()
                .AddManagers()
                .AddDocumentErrorHandlers()
                .AddReplaceTransactionHandlers()
                .AddConfirmMessageReadRequestGenerator()
                .AddExportFolder()
                .AddContainerHandler()
                .AddSupportServices()
                .AddReindexaters()
                .AddSingleton<IExcludedDocsTypeForOperations, ExcludedDocsTypeForOperations>()
                .AddSingleton<IInputMessageHandlerFacade, InputMessageHandlerFacade>()
                .AddSingleton<IOutputHandlerFacade, OutputHandlerFacade>()
                .AddSingleton<IDocFlowDescFactory, DocFlowDescFactory>();

            // The caller's own collection is returned, not the result of the chain. The chained
            // registrations reach it only while AddContainerProcessors hands back that same
            // instance, as the Microsoft Add methods do.
            return serviceCollection;
        }

        /// <summary>
        /// в адаптере под свои нужды указываем репозитории и адаптер
        /// </summary>
        private static IServiceCollection AddRepos(this IServiceCollection serviceCollection) => serviceCollection
            .AddScoped<Db.Interfaces.PoADb.Repo.IPowerOfAttorneyRepo, Db.Common.Repo.PoARepo.PowerOfAttorneyRepo<Db.Firebird.Contexts.PoAContext>>()
            .AddScoped<Db.Interfaces.PoADb.Repo.IPostRepo, Db.Common.Repo.PoARepo.PostRepo<Db.Firebird.Contexts.PoAContext>>()
            .AddScoped<Db.Interfaces.PoADb.Repo.IOptionsRepo, Db.Common.Repo.PoARepo.OptionsRepo<Db.Firebird.Contexts.PoAContext>>()
            .AddScoped<Db.Interfaces.PoADb.Repo.INaturalPersonRepo, Db.Common.Repo.PoARepo.NaturalPersonRepo<Db.Firebird.Contexts.PoAContext>>()
            .AddScoped<Db.Interfaces.PoADb.Repo.ILegalPersonRepo, Db.Common.Repo.PoARepo.LegalPersonRepo<Db.Firebird.Contexts.PoAContext>>()
            .AddScoped<Db.Interfaces.PoADb.Repo.IIdentityDocRepo, Db.Common.Repo.PoARepo.IdentityDocRepo<Db.Firebird.Contexts.PoAContext>>()
            .AddScoped<Db.Interfaces.PoADb.Repo.IFnsOnDovStorageRepo, Db.Common.Repo.PoARepo.FnsOnDovStorageRepo<Db.Firebird.Contexts.PoAContext>>()
            .AddScoped<Db.Interfaces.PoADb.Repo.IElectronPoARepo, Db.Common.Repo.PoARepo.ElectronPoARepo<Db.Firebird.Contexts.PoAContext>>()
            .AddScoped<Db.Interfaces.PoADb.Repo.IAddressRepo, Db.Common.Repo.PoARepo.AddressRepo<Db.Firebird.Contexts.PoAContext>>()
            .AddScoped<IPensionEtkRepo, PensionEtkRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IStatRepo, Db.Common.Repo.MainDb.OldStat.StatRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IDocFlowResponseRepo<FssResponse>, FssResponseRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IChildrenRepo<SocFundChildren>, SocFundChildrenRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<ICommentsRepo<SocFundComment>, SocFundCommentsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<ICommentsRepo<FssComment>, FssCommentsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<ITransactionsRepo<SocFundDocFlow, SocFundTransInfo>, SocFundTransactionRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<ITransactionsRepo<FssDocFlow, FssTransInfo>, FssTransactionsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo>, CyrovelTransactionsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IRpnRepo, Db.Common.Repo.MainDb.OldRpn.RpnRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<ITransactionsRepo<RpnDocFlow, RpnTransInfo>, RpnTransactionsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IDocFlowsRepo<SocFundDocFlow>, SocFundDocFlowsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IDocFlowsRepo<FssDocFlow>, FssDocFlowsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IDocFlowsRepo<CyrovelDocFlow>, CyrovelDocFlowsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IDocFlowsRepo<RpnDocFlow>, RpnDocFlowsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<ICommentsRepo<CyrovelComment>, CyrovelCommentsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<ICommentsRepo<RpnComment>, RpnCommentsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IFssLnRepo, FssLnRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IFssReqInfoRepo, FssReqInfoRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IFssReqAnswerResultInfoRepo, FssReqAnswerResultInfoRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IFssReqAnswerInfoRepo, FssReqAnswerInfoRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IFssTableRepo, FssTableRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IFnsTableRepo, FnsTableRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IDirectionsFssRepo, Db.Common.Repo.MainDb.Directions.FssDirectionsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IDirectionsPfrRepo, Db.Common.Repo.MainDb.Directions.PfrDirectionsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IDirectionsRpnRepo, Db.Common.Repo.MainDb.Directions.RpnDirectionsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IDirectionsFnsRepo, Db.Common.Repo.MainDb.Directions.FnsDirectionsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IPrivateCertsRepo, Db.Common.Repo.MainDb.Common.PrivateCertsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IEmailsRepo, Db.Common.Repo.MainDb.Common.EmailsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IEmailFilesRepo, Db.Common.Repo.MainDb.Common.EmailFilesRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IDocumentsRepo, Db.Common.Repo.MainDb.Common.DocumentsRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IContainerStateRepo, Db.Common.Repo.MainDb.Common.ContainerStateRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IOrgCertRepo, Db.Common.Repo.MainDb.Common.OrgCertRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<ICertRepo, Db.Common.Repo.MainDb.Common.CertRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<IBoxesRepo, Db.Common.Repo.MainDb.Common.BoxesRepo<Db.Firebird.Contexts.MainDbContext>>()
            .AddScoped<EdoHandler.Regulations.Interfaces.Handlers.IFssResponseSender, EdoHandler.Regulations.Handlers.FssResponseSender>();

        /// <summary>
        /// Plain scoped registrations of supporting services, one implementation per interface.
        /// IVisibleStateCreator is registered only as closed over FssDocFlow. Asking the provider
        /// for that interface over any other doc-flow type finds no registration, so GetService
        /// returns null and GetRequiredService throws.
        /// </summary>
        private static IServiceCollection AppendSupportInterface(this IServiceCollection serviceCollection) => serviceCollection
            .AddScoped<IXmlProcessor, XmlProcessor>()
            .AddScoped<IVisibleStateCreator<FssDocFlow>, FssVisibleStateCreator>()
            .AddScoped<IVisibleStateCreatorFactory, VisibleStateCreatorFactory>()
            .AddScoped<IFssMessageProcessor, FssMessageProcessor>()
            .AddScoped<IMkVisualizationBuilder, MkVisualizationBuilder>()
            .AddScoped<IMkResultBuilder, MkResultBuilder>()
            .AddScoped<IRequestFactory, RequestFactory>();

        /// <summary>
        /// обработчик выходных xml
        /// </summary>
        private static IServiceCollection AddOutputHandler(this IServiceCollection serviceCollection)
        {
            // Every interface in this chain gets exactly one implementation through a plain Add
            // call. A later plain Add of the same interface anywhere in AddEdoHandler would
            // replace it for single resolution. The input and output message handlers, the
            // preparer and the container builders are scoped, so one instance is shared within a
            // scope. IDocumentPostProcessorFactory is the one transient here, so each resolution
            // builds a new factory.
            serviceCollection
                .AddScoped<IOutputMessageHandler, OutputMessageHandler>()
                .AddScoped<IInputMessageHandler, InputMessageHandler>()
                .AddScoped<IDocumentPreparer, DocumentPreparer>()
                .AddScoped<IDocumentContentManagerAdapter, DocumentContentManagerAdapter>()
                .AddScoped<IUnformalDocFlowTypes, UnformalDocFlowTypes>()
                .AddScoped<IEfsMessageHandler, EfsMessageHandler>()
                .AddScoped<IUnformalContainerBuilder, UnformalContainerBuilder>()
                .AddScoped<IContainerBuilder, ContainerBuilder>()
                .AddScoped<ISignInfoPreparer, SignInfoPreparer>()
                .AddScoped<ICertInserterToDb, CertInserterToDb>()
                .AddScoped<IDbTransInfoGeneratorFactory, DbTransInfoGeneratorFactory>()
                .AddTransient<IDocumentPostProcessorFactory, DocumentPostProcessorFactory>()
                .AddScoped<IDocumentGenerator, CommonDocumentGenerator>()
                .AddScoped<IDocumentGeneratorFactory, DocumentGeneratorFactory>();
            // Only LetterDescriptionDocumentGenerator is listed under IDocumentGeneratorDep, so
            // that list resolves to a single element. It is separate from IDocumentGenerator
            // above, which has one plain registration of CommonDocumentGenerator; resolving one
            // interface never returns the other's implementation.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDocumentGeneratorDep, LetterDescriptionDocumentGenerator>());
            // The post-processors for Rpn, SocFund, Stat and Fss are transient. Each resolution of
            // IEnumerable<IDocumentPostProcessor> therefore builds four new instances, in this
            // registration order. TryAddEnumerable matches only on service type and implementation
            // type, so adding one of these again with another lifetime is ignored and the
            // transient entry stays.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDocumentPostProcessor, RpnDocumentPostProcessor>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDocumentPostProcessor, SocFundDocumentPostProcessor>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDocumentPostProcessor, StatDocumentPostProcessor>());
            // The Fss post-processor is last, so it is the fourth element whenever the list is
            // enumerated.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDocumentPostProcessor, FssDocumentPostProcessor>());
            // The collection is returned after the TryAddEnumerable calls. Those calls return void
            // and cannot be chained like the Add calls above.
            return serviceCollection;
        }

        /// <summary>
        /// Everything in the header area is a singleton: the four header generators, the four
        /// support data generators, and the factories and adapter registered after them. A
        /// singleton lives as long as the provider, so any of these that kept per-message data in a
        /// field would share that data across every message and thread.
        /// </summary>
        private static IServiceCollection AddMessageHeaderGenerator(this IServiceCollection serviceCollection)
        {
            // Header generators for Rpn, Fss, Stat and Pfr.
            // IEnumerable<IMessageHeaderGeneratorDep> yields them in this order.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IMessageHeaderGeneratorDep, RpnMessageHeaderGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IMessageHeaderGeneratorDep, FssMessageHeaderGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IMessageHeaderGeneratorDep, StatMessageHeaderGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IMessageHeaderGeneratorDep, PfrMessageHeaderGenerator>());
            // Support header data generators for the same four departments, but in a different
            // order: Rpn, Stat, Fss, Pfr. Enumerating ISupportMessageHeaderDataGenerator yields
            // that order, not the order of the header generator list.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<ISupportMessageHeaderDataGenerator, RpnSupportMessageHeaderDataGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<ISupportMessageHeaderDataGenerator, StatSupportMessageHeaderDataGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<ISupportMessageHeaderDataGenerator, FssSupportMessageHeaderDataGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<ISupportMessageHeaderDataGenerator, PfrSupportMessageHeaderDataGenerator>());
            // The two factories, the header data generator and the adapter are plain singleton
            // registrations. A second plain Add of any of these interfaces would override it for
            // single resolution, even though the lists above stay unchanged.
            return serviceCollection
                .AddSingleton<ISupportMessageHeaderDataGeneratorFactory, SupportMessageHeaderDataGeneratorFactory>()
                .AddSingleton<IHeaderDataGenerator, HeaderDataGenerator>()
                .AddSingleton<IHeaderGeneratorFactories, HeaderGeneratorFactories>()
                .AddSingleton<IHeaderGeneratorAdapter, HeaderGeneratorAdapter>();
        }

        /// <summary>
        /// All description generators here are transient, so each resolution yields fresh instances
        /// and nothing is shared between calls. Two lists are filled, with eight
        /// IDescGeneratorTransaction entries and eight ITransactionSupportDescGenerator entries,
        /// and each list has its own factory.
        /// </summary>
        private static IServiceCollection AddDescGenerators(this IServiceCollection serviceCollection)
        {
            // The transaction description list opens with InsurerInformationELNDescGenerator. The
            // list order is the order of these TryAddEnumerable calls, not alphabetical or per
            // department.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDescGeneratorTransaction, InsurerInformationELNDescGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDescGeneratorTransaction, ReportDescGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDescGeneratorTransaction, RequestELNDescGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDescGeneratorTransaction, RequestFSSDescGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDescGeneratorTransaction, RequestPOVEDDescGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDescGeneratorTransaction, RpnReportDescGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDescGeneratorTransaction, StatReportDescDescGenerator>());
            // EfsDescGenerator is the eighth and last transaction description generator. It has no
            // support generator with the same stem in the list below.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDescGeneratorTransaction, EfsDescGenerator>());
            // The factory for the first list sits between the two lists. Registrations are read
            // only when the provider is built, so its position here changes nothing.
            serviceCollection.AddTransient<IDescFileInfoGeneratorFactory, DescGeneratorFactories>();
            // The support list opens with RpnReportSupportDescGenerator. The second entry,
            // SocFundReportDescGenerator, has no counterpart in the transaction list above, unlike
            // most entries here.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<ITransactionSupportDescGenerator, RpnReportSupportDescGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<ITransactionSupportDescGenerator, SocFundReportDescGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<ITransactionSupportDescGenerator, StatReportSupportDescGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<ITransactionSupportDescGenerator, RequestELNSupportDescGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<ITransactionSupportDescGenerator, InsurerInformationELNSupportDescGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<ITransactionSupportDescGenerator, ReportSupportDescGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<ITransactionSupportDescGenerator, RequestPOVEDSupportDescGenerator>());
            // RequestFSSSupportDescGenerator closes the support list, so enumeration yields eight
            // elements ending with it.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<ITransactionSupportDescGenerator, RequestFSSSupportDescGenerator>());
            // All five are transient. A singleton that took one of them would still keep that one
            // instance for its whole life, because transient only means a new instance per
            // resolution.
            return serviceCollection
                .AddTransient<ITransactionSupportDescGeneratorFactory, TransactionSupportDescGeneratorFactory>()
                .AddTransient<ICommonDescFileInfoGenerator, CommonDescFileInfoGenerator>()
                .AddTransient<IDescriptionCreatorFactory, DescriptionCreatorFactory>()
                .AddTransient<ILetterDescriptionCreator, LetterDescriptionCreator>()
                .AddTransient<IDocumentDescriptionGeneratorAdapter, DocumentDescriptionGeneratorAdapter>();
        }

        /// <summary>
        /// Thirty subject generators are registered as scoped. Resolving
        /// IEnumerable&lt;ISubjectGeneratorByTransAndDocType&gt; in a scope builds all thirty in
        /// this order, even when only one of them is used, and the same scope gets the same thirty
        /// instances on the next resolution.
        /// </summary>
        private static IServiceCollection AddSubjectGenerator(this IServiceCollection serviceCollection)
        {
            // The list starts with the Rpn report and letter generators, and then the Fss ones
            // follow. The order here is the order consumers see when they enumerate.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, RpnReportSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, RpnLetterSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, NoticePdoSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ReceiptResultOfAcceptanceNoticeSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ReceiptResultOfProcessingNoticeSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, LetterSubjectGenerator>());
            // Two different classes share the name ConfirmationQuittanceSubjectGenerator, one
            // under LetterRespondent and one under Report. Both namespaces are imported, so the
            // bare name would not compile as ambiguous, and each is written in full. As different
            // implementation types, both are kept by TryAddEnumerable.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, EdoHandler.Regulations.Handlers.SubjectGenerator.StatSubjectGenerator.LetterRespondent.ConfirmationQuittanceSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ReportSubjectGenerator>());
            // This is the Report one of the two ConfirmationQuittanceSubjectGenerator classes.
            // Without the full name the compiler could not tell it from the LetterRespondent one.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, EdoHandler.Regulations.Handlers.SubjectGenerator.StatSubjectGenerator.Report.ConfirmationQuittanceSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ProtocolNoticeSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, NoticeSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, DownloadQuittanceSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ProcessingNoticeSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, RequestPOVEDSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ResultOfRequestPOVEDSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ReadingConfirmationSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ReadingConfirmationSubsSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, DownloadNoticeNoticeSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, DownloadResultNoticeSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ReportFssSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, RequestELNSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ResultOfRequestConfirmationSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, InsurerInformationELNSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ResultOfAcceptanceInformationConfirmationSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, MessageRequestFssSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, RequestFSSSubjectGenerator>());
            // ReportEfsSubjectGenerator comes from the Pfr subject generator namespace. It is the
            // one Pfr entry in this otherwise Rpn, Stat and Fss list.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ReportEfsSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, NotificationNoticeSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ProcessingResultNoticeSubjectGenerator>());
            // ReceiptNonDeliveryNoticeSubjectGenerator is the thirtieth and last element.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ISubjectGeneratorByTransAndDocType, ReceiptNonDeliveryNoticeSubjectGenerator>());
            // The factory is scoped, the same lifetime as the generator list. A factory resolved
            // in a scope can therefore take that scope's generators without crossing lifetimes.
            return serviceCollection.AddScoped<ISubjectGeneratorFactories, SubjectGeneratorFactories>();
        }

        /// <summary>
        /// Everything here is scoped: the data generator, its factory, both dependency lists and
        /// the adapter factory. The short type names go through the aliases at the top of the file,
        /// which fix the namespace each of these names comes from.
        /// </summary>
        private static IServiceCollection AddDbDocFlowAdapters(this IServiceCollection serviceCollection)
        {
            // One plain registration each for the data generator interface and its factory. A
            // later plain Add of either interface would replace it for single resolution.
            serviceCollection
                .AddScoped<IDbDocFlowAdapterDataGenerator, DbDocFlowAdapterDataGenerator>()
                .AddScoped<IDbDocFlowAdapterDataGeneratorFactory, DbDocFlowAdapterDataGeneratorFactory>();
            // Two independent lists are built here. One holds the data-generator deps for Rpn,
            // Cyrovel, Fss and Pfr, and the other holds the doc-flow adapter deps. Each is
            // resolved as its own IEnumerable.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDbDepDocFlowAdapterDataGeneratorDep, RpnDbDocFlowAdapterGenerator>());
            // TryAddEnumerable ignores a repeat call with the same implementation type, so listing
            // a department twice here would not produce a duplicate element.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDbDepDocFlowAdapterDataGeneratorDep, CyrovelDbDocFlowAdapterGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDbDepDocFlowAdapterDataGeneratorDep, FssDbDocFlowAdapterGenerator>());
            // PfrDbDocFlowAdapterGenerator is the fourth data-generator dependency. The adapter
            // list below has no Pfr entry.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDbDepDocFlowAdapterDataGeneratorDep, PfrDbDocFlowAdapterGenerator>());
            // The adapter list holds Rpn, Cyrovel, Fss and SucFundDbDocFlowAdapter. Its fourth
            // member differs from the data-generator list, so the two lists do not line up one to
            // one by department.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDbDocFlowAdapterDep, RpnDbDocFlowAdapter>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDbDocFlowAdapterDep, CyrovelDbDocFlowAdapter>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDbDocFlowAdapterDep, FssDbDocFlowAdapter>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDbDocFlowAdapterDep, SucFundDbDocFlowAdapter>());
            // The adapter factory is returned as the chain value. It is a different service from
            // IDbDocFlowAdapterDataGeneratorFactory registered at the start of this method.
            return serviceCollection.AddScoped<IDbDocFlowsAdapterFactory, DbDocFlowsAdapterFactory>();
        }

        /// <summary>
        /// The parser, its internal factories and the five per-department parsers are all
        /// singletons. They are built once for the provider and shared by every scope, so they must
        /// keep no per-package state between calls.
        /// </summary>
        private static IServiceCollection AddPackageNameParser(this IServiceCollection serviceCollection)
        {
            serviceCollection
                .AddSingleton<IPackageNameParser, PackageNameParser>()
                .AddSingleton<IPackageNameParserInternalFactories, PackageNameParserInternalFactories>();
            // IEnumerable<IPackageNameParserInternalDep> yields five parsers in this order: Fns,
            // Fss, Pfr, Rpn, Rst. This is the only list in this class with an Rst entry.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IPackageNameParserInternalDep, FnsPackageNameParser>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IPackageNameParserInternalDep, FssPackageNameParser>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IPackageNameParserInternalDep, PfrPackageNameParser>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IPackageNameParserInternalDep, RpnPackageNameParser>());
            // RstPackageNameParser is last, so it is the fifth element when the list is
            // enumerated.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Singleton<IPackageNameParserInternalDep, RstPackageNameParser>());
            return serviceCollection;
        }

        /// <summary>
        /// The transaction adapter factory and its four adapters are scoped, so one scope shares
        /// one instance of each.
        /// </summary>
        private static IServiceCollection AddDbTransactionAdapter(this IServiceCollection serviceCollection)
        {
            // The factory is registered before its list. Order has no effect here, because nothing
            // is resolved until the provider is built.
            serviceCollection.AddScoped<IDbTransactionAdapterFactory, DbTransactionAdapterFactory>();
            // There are four transaction adapters, for Rpn, Cyrovel, Fss and SocFund, resolved
            // together as IEnumerable<IDbTransactionAdapterDep>.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDbTransactionAdapterDep, DbTransactionAdapterRpn>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDbTransactionAdapterDep, DbTransactionAdapterCyrovel>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDbTransactionAdapterDep, FssDbTransactionAdapter>());
            // SocFundDbTransactionAdapter is the fourth element. No Pfr or Stat adapter is
            // registered in this list.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDbTransactionAdapterDep, SocFundDbTransactionAdapter>());
            return serviceCollection;
        }

        /// <summary>
        /// The direction info generators and their factory are all transient, so each resolution
        /// makes new instances.
        /// </summary>
        private static IServiceCollection AddIdentifyGenerators(this IServiceCollection serviceCollection)
        {
            // RpnDirectionInfoGenerator is first of the four. IEnumerable<IDirectionInfoGenerator>
            // yields them as Rpn, Cyrovel, Fss, SocFund.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDirectionInfoGenerator, RpnDirectionInfoGenerator>());
            // The Cyrovel and SocFund generators are fully qualified because their namespaces are
            // not imported. The Rpn and Fss ones come in through the usings.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDirectionInfoGenerator, EdoHandler.Regulations.Handlers.UserRequests.Departments.Cyrovel.CyrovelDirectionInfoGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDirectionInfoGenerator, FssDirectionInfoGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IDirectionInfoGenerator, EdoHandler.Regulations.Handlers.UserRequests.Departments.SocFund.SocFundDirectionInfoGenerator>());
            // Unlike the generators, the factory uses a plain Add. A second plain Add of
            // IDirectionInfoGeneratorFactory elsewhere would replace it for single resolution.
            serviceCollection.AddTransient<IDirectionInfoGeneratorFactory, DirectionInfoGeneratorFactory>();
            return serviceCollection;
        }

        /// <summary>
        /// Package subject generators for Rpn, Stat, Fss and Pfr are all transient, and they are
        /// enumerated in that order.
        /// </summary>
        private static IServiceCollection AddPackageSubjectGenerators(this IServiceCollection serviceCollection)
        {
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IPackageSubjectGenerator, RpnPackageSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IPackageSubjectGenerator, StatPackageSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IPackageSubjectGenerator, FssPackageSubjectGenerator>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Transient<IPackageSubjectGenerator, PfrPackageSubjectGenerator>());
            // The factory is transient like the generators, so every resolution of it gets a fresh
            // instance.
            serviceCollection.AddTransient<IPackageSubjectGeneratorFactory, PackageSubjectGeneratorFactory>();
            return serviceCollection;
        }

        /// <summary>
        /// Public, like the methods after it, so these can be called directly on a collection
        /// without AddEdoHandler. Only the Rpn, Stat and Fss location finders are registered, and
        /// the list resolves to three elements.
        /// </summary>
        public static IServiceCollection AddLocationFinders(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddScoped<ILocationFinderFactory, LocationFinderFactory>();
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ILocationFinderDep, RpnLocationFinder>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ILocationFinderDep, StatLocationFinder>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<ILocationFinderDep, FssLocationFinder>());
            return serviceCollection;
        }

        /// <summary>
        /// A single scoped registration. As a plain Add, it overrides any earlier registration of
        /// IContainerConvertChecker for single resolution.
        /// </summary>
        public static IServiceCollection AddConvertChecker(this IServiceCollection serviceCollection) => serviceCollection
               .AddScoped<IContainerConvertChecker, ContainerConvertChecker>();

        /// <summary>
        /// A single scoped registration of the Fss sick-leave info inserter. No other department
        /// has an inserter registered in this class.
        /// </summary>
        public static IServiceCollection AddFssDocsHandlers(this IServiceCollection serviceCollection) => serviceCollection
                .AddScoped<IFssSickLeaveInfoInserter, FssSickLeaveInfoInserter>();

        /// <summary>
        /// The parameter named sp is the service collection, not a provider, and nothing is
        /// resolved here.
        /// </summary>
        public static IServiceCollection AddManagerFactory(this IServiceCollection sp)
        {
            return sp.AddScoped<IDbDocFlowTransactionManagerFactory, DbDocFlowTransactionManagerFactory>();
        }

        /// <summary>
        /// Three scoped services registered together: the certificate manager, the decrypt-certs
        /// generator and the content dispose manager. A scoped service that implements IDisposable
        /// is disposed by the provider when its scope is disposed.
        /// </summary>
        public static IServiceCollection AddManagers(this IServiceCollection serviceCollection) => serviceCollection
            .AddScoped<IContainerCertificateManager, ContainerCertificateManager>()
            .AddScoped<IDecryptCertsGenerator, DecryptCertsGenerator>()
            .AddScoped<IDocumentContentDisposeManager, DocumentContentDisposeManager>();

        /// <summary>
        /// Обработчики ошибок формата для типов документов
        /// </summary>
        public static IServiceCollection AddDocumentErrorHandlers(this IServiceCollection serviceCollection)
        {
            // There is one format error handler each for Fss, Cyrovel, Fns, Rpn and Pfr. Resolving
            // IEnumerable<IDocumentErrorHandlerDep> yields these five.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDocumentErrorHandlerDep, FssDocumentErrorHandler>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDocumentErrorHandlerDep, CyrovelDocumentErrorHandler>());
            // FnsDocumentErrorHandler is third. Fns has an error handler but no transaction
            // adapter or doc-flow adapter among the registrations in this class.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDocumentErrorHandlerDep, FnsDocumentErrorHandler>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDocumentErrorHandlerDep, RpnDocumentErrorHandler>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IDocumentErrorHandlerDep, PfrDocumentErrorHandler>());
            // Unlike the handler list, the factory uses a plain Add. A later plain Add of
            // IDocumentErrorHandlerFactory would replace it for single resolution, while the list
            // would stay the same.
            return serviceCollection.AddScoped<IDocumentErrorHandlerFactory, DocumentErrorHandlerFactory>();
        }

        /// <summary>
        /// Обработчики создания транзакций, которые станут родителями при замещении тразакций
        /// </summary>
        public static IServiceCollection AddReplaceTransactionHandlers(this IServiceCollection serviceCollection)
        {
            // Replacement handlers are registered for Fss, Rpn, Cyrovel and SocFund only.
            // Resolving the list yields these four.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IReplaceTransactionHandlerDep, FssReplaceTransactionHandler>());
            // No Pfr, Stat or Fns replacement handler is registered, so those departments find no
            // entry in this list.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IReplaceTransactionHandlerDep, RpnReplaceTransactionHandler>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IReplaceTransactionHandlerDep, CyrovelReplaceTransactionHandler>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IReplaceTransactionHandlerDep, SocFundReplaceTransactionHandler>());
            // The scoped factory is returned as the chain value, after the four handlers are
            // listed.
            return serviceCollection.AddScoped<IReplaceTransactionHandlerFactory, ReplaceTransactionHandlerFactory>();
        }

        /// <summary>
        /// Генератор запроса на прочтение сообщения
        /// </summary>
        public static IServiceCollection AddConfirmMessageReadRequestGenerator(this IServiceCollection serviceCollection) => serviceCollection.AddScoped<IReadingConfirmationContainerSender, ReadingConfirmationContainerSender>();

        /// <summary>
        /// Генератор папки export для контейнеров
        /// </summary>
        public static IServiceCollection AddExportFolder(this IServiceCollection serviceCollection) => serviceCollection.AddScoped<IExportFolder, ExportFolder>();

        /// <summary>
        /// Обработчик сценариев связанных с входящим контейнером-(не фссом ВЭД)
        /// </summary>
        public static IServiceCollection AddContainerHandler(this IServiceCollection serviceCollection)
        {
            // The container facade, the container handler and the parent transaction finder
            // factory are scoped. Within one scope, any of them that take another of these
            // services get the same instance.
            serviceCollection
                .AddScoped<IContainerHandlerFacade, ContainerHandlerFacade>()
                .AddScoped<IContainerHandler, ContainerHandler>()
                .AddScoped<IParentTransactionFinderFactory, ParentTransactionFinderFactory>();
            // Parent transaction finders are registered for Fss, Rpn, Cyrovel and SocFund, and
            // they are resolved as IEnumerable<IParentTransactionFinder>.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IParentTransactionFinder, FssParentTransactionFinder>());
            // RpnParentTransactionFinder is second. IEnumerable<IParentTransactionFinder> yields
            // Fss, Rpn, Cyrovel, SocFund in that order.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IParentTransactionFinder, RpnParentTransactionFinder>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IParentTransactionFinder, CyrovelParentTransactionFinder>());
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IParentTransactionFinder, SocFundParentTransactionFinder>());
            // Returned after the void TryAddEnumerable calls, which cannot be chained.
            return serviceCollection;
        }

        /// <summary>
        /// Доп сервисы
        /// </summary>
        public static IServiceCollection AddSupportServices(this IServiceCollection serviceCollection)
        {
            // WorkCalendar is a singleton, built once for the provider, so any state it caches is
            // shared across all scopes and threads. The content replace service and the unpacking
            // factory are scoped.
            serviceCollection
                .AddSingleton<IWorkCalendar, WorkCalendar>()
                .AddScoped<ITransactionDocumentsContentReplaceService, TransactionDocumentsContentReplaceService>()
                .AddScoped<IAttachmentsUnpackingServiceFactory, AttachmentsUnpackingServiceFactory>();
            // FssAttachmentsUnpackingService is the only unpacking service, so
            // IEnumerable<IAttachmentsUnpackingServiceDep> resolves to one element.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IAttachmentsUnpackingServiceDep, FssAttachmentsUnpackingService>());
            return serviceCollection;
        }

        /// <summary>
        /// Сервисы по реиндексации документов
        /// </summary>
        public static IServiceCollection AddReindexaters(this IServiceCollection serviceCollection)
        {
            // The reindexer factory and the reindexation caller are scoped, so within a scope the
            // caller and anything else that takes the factory share one factory instance.
            serviceCollection
                .AddScoped<IReindexerFactory, ReindexerFactory>()
                .AddScoped<IReindexateCaller, ReindexateCaller>();
            // CyrovelReindexer is the only IReindexer registered. Resolving
            // IEnumerable<IReindexer> yields one element.
            serviceCollection.TryAddEnumerable(ServiceDescriptor.Scoped<IReindexer, CyrovelReindexer>());
            // Returned after the single TryAddEnumerable call. This ends the last Add method in
            // the AddEdoHandler chain before the singleton facades are registered.
            return serviceCollection;
        }
    }
}
