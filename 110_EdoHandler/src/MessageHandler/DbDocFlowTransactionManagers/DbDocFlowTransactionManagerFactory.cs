/*
 * Picks and builds the transaction manager for one incoming container, based on its department,
 * the document types inside it and its doc flow type. FSS containers are checked in a fixed order:
 * a document from the notification set wins, then one from the subscription set, then a doc flow
 * type registration, then the department registration. Any other container, or an FSS container
 * that none of those matched, gets its doc flow registration, else the base manager, or the error
 * manager when the doc flow type is marked always-error. ActivatorUtilities builds every manager,
 * taking the container, result adapter and direction from the call and the other constructor
 * arguments from the service provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers;
using EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers.Fss;
using EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers.Fss.TC300;
using EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers.SocFund;
using EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro.Abstractions;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using DocumentType = ZalneTro.Abstractions.Abstract.DocumentType;
using NotificationDocumentType = ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType;
using SubscriptionDocumentType = ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType;
using FssDocFlowType = ZalneTro.Departments.FSS.DocFlow.DocFlowType;
using PfrDocFlowType = ZalneTro.Departments.PFR.DocFlow.DocFlowType;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers
{
    internal class DbDocFlowTransactionManagerFactory : IDbDocFlowTransactionManagerFactory
    {
        /// <summary>
        /// Maps a department to its fallback manager type. It is read only inside the FSS branch,
        /// after the doc flow map has been tried.
        /// </summary>
        private readonly IDictionary<DepartmentType, Type>
            _concreteManagers = new Dictionary<DepartmentType, Type>();

        /// <summary>
        /// Maps a doc flow type to its manager type. Several keys may share one type:
        /// RequestSickLeave and SickLeave both lead to the sick-leave manager.
        /// </summary>
        private readonly IDictionary<DocFlowType, Type>
            _concreteDocFlowManagers = new Dictionary<DocFlowType, Type>();

        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// If even one document in an FSS container has a type from this set, the container goes to
        /// the notification manager whatever its doc flow type. This set is checked before the
        /// subscription set, so a container holding types from both sets goes here.
        /// </summary>
        private readonly ISet<DocumentType> _tc300DocumentsNotification = new HashSet<DocumentType>
        {
            NotificationDocumentType.ActDeskAudit, NotificationDocumentType.DecisionBringingResponsibilityDeskAudit,
            NotificationDocumentType.RefusalBringingResponsibilityDeskAudit, NotificationDocumentType.RequirementDocumentsDeskAudit,
            NotificationDocumentType.DecisionReimbursementDeskAudit, NotificationDocumentType.ActOnSiteInspection,
            NotificationDocumentType.DecisionBringingResponsibilityOnSiteInspection,
            NotificationDocumentType.RefusalBringingResponsibilityOnSiteInspection,
            NotificationDocumentType.RequirementDocumentsOnSiteInspection, NotificationDocumentType.DecisionReimbursementOnSiteInspection,
            NotificationDocumentType.ClaimPaymentArrears, NotificationDocumentType.DecisionPunishment, NotificationDocumentType.ClaimReimbursement,
            NotificationDocumentType.ReadingConfirmation
        };

        /// <summary>
        /// FSS document types checked second. A container that matches here and not the set above
        /// goes to the subscription answer manager.
        /// </summary>
        private readonly ISet<DocumentType> _tc300DocsSubscription = new HashSet<DocumentType>
        {
            SubscriptionDocumentType.ResponseToRequestOnSiteInspection, SubscriptionDocumentType.ResponseToRequestDeskAudit,
            SubscriptionDocumentType.NotificationAcceptanceDeskAudit, SubscriptionDocumentType.NotificationAcceptanceOnSiteInspection,
            SubscriptionDocumentType.ProcessingMessageErrors
        };

        /// <summary>
        /// Both maps are filled only here. Dictionary.Add throws on a duplicate key, so registering
        /// the same doc flow type twice fails as soon as the factory is built.
        /// </summary>
        public DbDocFlowTransactionManagerFactory(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            _concreteManagers.Add(ZalneTro.Departments.DepartmentType.Fss, typeof(FssDbDocFlowTransactionManager));
            _concreteDocFlowManagers.Add(FssDocFlowType.RequestSickLeave,
                typeof(FssSickLeaveDbDocFlowTransactionManager));
            _concreteDocFlowManagers.Add(FssDocFlowType.SickLeave, typeof(FssSickLeaveDbDocFlowTransactionManager));
            _concreteDocFlowManagers.Add(FssDocFlowType.Subscription, typeof(FssSubscriptionDbDocFlowTransactionManager));
            // Containers in the Notification doc flow that hold a document from the notification
            // set never reach this entry, because the check at the top of the FSS branch returns
            // first.
            _concreteDocFlowManagers.Add(FssDocFlowType.Notification,
                typeof(FssSickLeaveResponseDbDocFlowTransactionManager));

            // This PFR entry is reached through the doc flow lookup after the FSS branch.
            _concreteDocFlowManagers.Add(PfrDocFlowType.ReportEfs, typeof(SucFundDbDocFlowTransManager));
        }

        /// <summary>
        /// The chosen type needs a constructor that accepts these three arguments. The cast throws
        /// if that type does not implement IDbDocFlowTransactionManager.
        /// </summary>
        public IDbDocFlowTransactionManager CreateTransactionManager(IContainer container,
            IMkResultAdapter resultAdapter, DirectionInfo directionInfo)
        {
            // The document-content checks come first on purpose: they override whatever the
            // package's doc flow type would pick.
            if (container.Department == ZalneTro.Departments.DepartmentType.Fss)
            {
                if (container.Documents.Any(q => _tc300DocumentsNotification.Contains(q.DocumentType)))
                    return (IDbDocFlowTransactionManager) ActivatorUtilities.CreateInstance(_serviceProvider,
                        typeof(FssNotificationTrebDocument), container, resultAdapter, directionInfo);

                if (container.Documents.Any(q => _tc300DocsSubscription.Contains(q.DocumentType)))
                {
                    return (IDbDocFlowTransactionManager) ActivatorUtilities.CreateInstance(_serviceProvider,
                        typeof(FssSubscriptionAnswerTrebDocument), container, resultAdapter, directionInfo);
                }

                // Doc flow registrations take priority over the department fallback for FSS.
                if (_concreteDocFlowManagers.ContainsKey(container.Package.DocFlowType))
                    return (IDbDocFlowTransactionManager) ActivatorUtilities.CreateInstance(
                        _serviceProvider,
                        _concreteDocFlowManagers[container.Package.DocFlowType], container, resultAdapter,
                        directionInfo);

                if (_concreteManagers.ContainsKey(container.Department))
                    return (IDbDocFlowTransactionManager) ActivatorUtilities.CreateInstance(_serviceProvider,
                        _concreteManagers[container.Department], container, resultAdapter,
                        directionInfo);
            }
            // Reached by non-FSS containers, and by FSS containers that nothing above matched.
            if (_concreteDocFlowManagers.ContainsKey(container.Package.DocFlowType))
                return (IDbDocFlowTransactionManager) ActivatorUtilities.CreateInstance(_serviceProvider,
                    _concreteDocFlowManagers[container.Package.DocFlowType], container, resultAdapter,
                    directionInfo);

            // Any unregistered doc flow type that is not marked always-error gets the general base
            // manager.
            if (!container.Package.DocFlowType.IsAlwaysErrorDocFlow)
                return (IDbDocFlowTransactionManager) ActivatorUtilities.CreateInstance(_serviceProvider,
                    typeof(BaseDbDocFlowTransactionManager), container, resultAdapter, directionInfo);
            
           
            // Only unregistered doc flow types marked always-error end up here.
            return (IDbDocFlowTransactionManager) ActivatorUtilities.CreateInstance(_serviceProvider,
                typeof(ErrorDbDocFlowTransactionManager), container, resultAdapter, directionInfo);
        }

        /// <summary>
        /// Answer managers don't depend on department or doc flow: every container gets the same
        /// type, built from the container and direction only, with no result adapter.
        /// </summary>
        public IDbTransactionManager CreateAnswerTransactionManager(IContainer container,
            DirectionInfo directionInfo) =>
            (IDbTransactionManager) ActivatorUtilities.CreateInstance(_serviceProvider,
                typeof(AnswerBaseDbDocFlowTransactionManager), container, directionInfo);
    }
}
