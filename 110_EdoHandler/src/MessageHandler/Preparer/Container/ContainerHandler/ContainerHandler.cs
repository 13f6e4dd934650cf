/*
 * Records one incoming container in the database. ProcessContainerAsync opens and loads the
 * container file, runs the conversion check and builds an MK result adapter carrying the message's
 * MId. It then works out direction info and passes all three to a transaction manager, which
 * stores the first transactions and the new transaction. After that it may make the document flow
 * visible, links the new transaction to its parent when a parent MId is given, and runs the
 * department's replacement handler. Each department-specific step gets its helper from a factory
 * keyed by container.Department, and any failure is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.MainDb.Base;
using EdoHandler.MessageHandler.Interface;
using EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers;
using EdoHandler.MessageHandler.Interface.Factories.InputHandler.ConvertChecker;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionReplacementHandler;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Models;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using EdoHandler.Regulations.Models.DirectionsInfo;
using DepartmentTypeExtension = ZalneTro.Abstractions.Extensions.Regulations.DepartmentTypeExtension;
using DocFlowTypeExtension = ZalneTro.Abstractions.Extensions.Regulations.DocFlowTypeExtension;
using TransactionTypeExtension = ZalneTro.Abstractions.Extensions.Regulations.TransactionTypeExtension;
using OnlineMK.Models.Out.Dict;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Enums;
using IContainer = ZalneTro.Abstractions.Container.IContainer;
using Constants = MK.ResultAdapter.Const;

namespace EdoHandler.MessageHandler.Preparer.Container.ContainerHandler
{
    /// <summary>
    /// ContainerHandlerFacade resolves this class inside a fresh DI scope for each container it
    /// processes.
    /// </summary>
    internal class ContainerHandler : IContainerHandler
    {
        private readonly ILogger<ContainerHandler> _logger;
        private readonly IContainerLoader _containerLoader;
        private readonly IMkResultBuilder _mkResultBuilder;
        private readonly IDirectionInfoGeneratorFactory _directionInfoGeneratorFactory;
        private readonly IDbDocFlowTransactionManagerFactory _dbDocFlowTransactionManagerFactory;
        private readonly IReplaceTransactionHandlerFactory _replaceTransactionHandlerFactory;
        private readonly IParentTransactionFinderFactory _parentTransactionFinderFactory;
        private readonly IContainerConvertChecker _containerConvertChecker;
        private readonly IDbDocFlowsAdapterFactory _dbDocFlowsAdapterFactory;

        /// <summary>
        /// Document flow types, per department, that are never made visible, even on their first
        /// transaction; only CanBeVisible reads this map. Departments missing from the map have no
        /// such restriction.
        /// </summary>
        private readonly IDictionary<DepartmentType, DocFlowType[]> _notVisibleDocFlow = new Dictionary<DepartmentType, DocFlowType[]>
            {
                [ZalneTro.Departments.DepartmentType.Rpn] = new []
                {
                    ZalneTro.Departments.RPN.DocFlow.DocFlowType.ErrorMessage,
                },
                [ZalneTro.Departments.DepartmentType.Cyrovel] = new []
                {
                    ZalneTro.Departments.CYROVEL.DocFlow.DocFlowType.PacketProcessingError
                },
                [ZalneTro.Departments.DepartmentType.Pfr] = new []
                {
                    ZalneTro.Departments.PFR.DocFlow.DocFlowType.ErrorPackageHandling
                },
                [ZalneTro.Departments.DepartmentType.Fss] = new []
                {
                    ZalneTro.Departments.FSS.DocFlow.DocFlowType.ErrorPackageHandling,
                    ZalneTro.Departments.FSS.DocFlow.DocFlowType.MessageRequest
                }
            };

        public ContainerHandler(IContainerLoader containerLoader,
            IMkResultBuilder mkResultBuilder,
            IDirectionInfoGeneratorFactory directionInfoGeneratorFactory,
            IDbDocFlowTransactionManagerFactory dbDocFlowTransactionManagerFactory,
            IReplaceTransactionHandlerFactory replaceTransactionHandlerFactory,
            IParentTransactionFinderFactory parentTransactionFinderFactory,
            IContainerConvertChecker containerConvertChecker,
            IDbDocFlowsAdapterFactory dbDocFlowsAdapterFactory,
            ILogger<ContainerHandler> logger)
        {
            _containerLoader = containerLoader;
            _mkResultBuilder = mkResultBuilder;
            _directionInfoGeneratorFactory = directionInfoGeneratorFactory;
            _dbDocFlowTransactionManagerFactory = dbDocFlowTransactionManagerFactory;
            _replaceTransactionHandlerFactory = replaceTransactionHandlerFactory;
            _parentTransactionFinderFactory = parentTransactionFinderFactory;
            _containerConvertChecker = containerConvertChecker;
            _dbDocFlowsAdapterFactory = dbDocFlowsAdapterFactory;
            _logger = logger;
        }

        /// <summary>
        /// The steps must run in this order: the adapter has to carry the reference MId before the
        /// transaction manager is built from it, and the id returned by AddTransInfoAsync is needed
        /// by post-processing, parent linking and the replacement handler.
        /// </summary>
        public async Task<ContainerHandlerResult> ProcessContainerAsync(IContainerHandlerParams containerHandlerParams)
        {
            {
                _logger.LogInformation("Пишем в БД информацию по контейнеру " + containerHandlerParams.ContainerName);
                try
                {
                    // Opened read-only and disposed by await using when the try block is left,
                    // whether every step has finished or an exception was thrown; a missing file
                    // makes File.Open throw, and the catch logs and rethrows that exception.
                    await using var containerStream = 
                        System.IO.File.Open(containerHandlerParams.ContainerStreamPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    
                    IContainer container =
                        await _containerLoader.LoadUnpackedContainer(containerHandlerParams.ContainerName, containerStream, LoadContainerDirection.Input);
                    // Runs before the transaction manager is created, so if it throws, none of the
                    // transaction steps below is reached.
                    await _containerConvertChecker.CheckConvertAsync(container.Package.DocFlowType, container.Package.DocFlowId);
                    var mkResultAdapter =
                        await _mkResultBuilder.BuildAsync(container, true, true);
                    
                    PrepareAdditionalData(mkResultAdapter, containerHandlerParams);
                    // The generator is chosen by the container's department and works from the
                    // mailbox name and the loaded package.
                    DirectionInfo directionInfo =
                        await _directionInfoGeneratorFactory.GetGenerator(container.Department).GenerateDirectionAsync(containerHandlerParams.BoxName, container.Package);
                    IDbDocFlowTransactionManager transactionManager =
                        _dbDocFlowTransactionManagerFactory.CreateTransactionManager(container, mkResultAdapter, directionInfo);
                    // First-transaction records are added before the new TransInfo is prepared and
                    // stored; all three calls use the message's sent date.
                    await transactionManager.AddDocFlowFirstTransactions(containerHandlerParams.BoxName, containerHandlerParams.SentDate);
                    TransInfo transInfo = await transactionManager.PrepareTransInfoAsync(containerHandlerParams.SentDate);
                    long transactionId = await transactionManager.AddTransInfoAsync(transInfo, containerHandlerParams.MessageId);
                    // Post-processing gets the stored TransInfo together with its new id, so it
                    // can only run after AddTransInfoAsync has returned.
                    await transactionManager.PostProcessContainerAsync(transInfo, transactionId, containerHandlerParams.BoxName);
                    
                    // Visibility is set only when all three conditions hold: the package is a
                    // first transaction, its flow type is not an always-error type, and
                    // CanBeVisible does not exclude it. Example: a first FSS MessageRequest
                    // container stays hidden because MessageRequest is listed under Fss.
                    if (container.Package.TransactionType.IsFirstTransaction &&
                        !container.Package.DocFlowType.IsAlwaysErrorDocFlow && 
                        CanBeVisible(container.Package.DocFlowType))
                    {
                        await _dbDocFlowsAdapterFactory.GetProvider(container.Department)
                            .MakeVisible(container.Package.DocFlowType, container.Package.DocFlowId,
                                containerHandlerParams.BoxName);
                    }

                    // Parent linking is skipped when ParentMid is null or empty. If the department
                    // has no registered finder, GetFinder throws here, and the catch logs and
                    // rethrows the exception.
                    if (!string.IsNullOrEmpty(containerHandlerParams.ParentMid))
                    {
                        var parentId =
                            await _parentTransactionFinderFactory.GetFinder(container.Department)
                                .FindAsync(containerHandlerParams.ParentMid);
                        // No link is made when the finder finds no matching email or no unanswered
                        // transaction for that email.
                        if (parentId.HasValue)
                        {
                            await transactionManager.ConnectTransactions(parentId.Value, transactionId);
                        }
                    }

                    // Runs for every container, whether or not it was made visible or linked, and
                    // passes both the MId and the message id along with the new transaction's id
                    // and code.
                    await _replaceTransactionHandlerFactory.GetReplaceTransactionHandler(container.Department).ReplaceAsync(new ReplaceTransactionHandlerParams()
                    {
                        DepartmentType = container.Department,
                        DocFlowId = container.Package.DocFlowId,
                        Mid = containerHandlerParams.MId,
                        MessageId = containerHandlerParams.MessageId,
                        TransactionCode = TransactionTypeExtension.GetCode(container.Package.TransactionType),
                        TransactionId = transactionId
                    });

                    _logger.LogInformation($"Записали информацию, это Департамент {container.Department.Name} ЭДО {container.Package.DocFlowType.Name} Транзакция {container.Package.TransactionType.Name}");
                    // The result carries only two codes, the department's and the transaction
                    // type's, both taken from the extension GetCode methods.
                    return new ContainerHandlerResult()
                    {
                        DepartmentCode = DepartmentTypeExtension.GetCode(container.Department),
                        TransactionCode = TransactionTypeExtension.GetCode(container.Package.TransactionType)
                    };
                }
                catch (Exception e)
                {
                    // The exception's full text, including its stack trace, goes into the log; the
                    // bare throw then rethrows it with its original stack for the caller.
                    _logger.LogError($"При записи транзакции в БД ошибка: {e}");
                    throw;
                }
            }
        }

        /// <summary>
        /// Does nothing when the adapter or its MainDocumentDictionary is null; otherwise it
        /// appends one pair whose key is RefMidMessage and whose value is the message's MId.
        /// </summary>
        private void PrepareAdditionalData(IMkResultAdapter adapter, IContainerHandlerParams containerParams)
        {
            if (adapter?.MainDocumentDictionary != null)
                adapter.MainDocumentDictionary.Dictionaries.Add(new DictionaryPair()
                {
                    Key = Constants.MkFlagsConst.RefMidMessage,
                    Value = containerParams.MId
                });
        }

        /// <summary>
        /// True when the flow type's department has no entry in _notVisibleDocFlow, or has an entry
        /// that does not list this type. Example: an Rpn ErrorMessage gives false, while any other
        /// Rpn type, or any type from a department absent from the map, gives true.
        /// </summary>
        private bool CanBeVisible(DocFlowType docFlowType)
        {
            return !_notVisibleDocFlow.ContainsKey(DocFlowTypeExtension.GetDepartmentType(docFlowType)) ||
                   !_notVisibleDocFlow[DocFlowTypeExtension.GetDepartmentType(docFlowType)].Contains(docFlowType);
        }
    }
}
