/*
 * Builds the unpack service's object graph. Build registers Application as the named IManagedApp,
 * adds the shared unpacking helpers and the department handlers, then resolves the application by
 * name from the same collection. Department registration runs from AddDepartments to AddFss to
 * four numbered Edo groups. Each group adds a doc-flow unpacker, a format detector and named
 * preparers. Every helper returns the collection and the caller reassigns it, so all registrations
 * build up on one chain before Resolve runs.
 */
using System.Reflection;
using CommonModule.Interfaces.CalcInfo;
using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.Department.Fss.Edo.ErrorFss;
using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
using CommonModule.Reglament.Department.Fss.Edo.ReqMesFss;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using DepInj.Interfaces;
using Common.Interfaces;
using UnpackContainer.Department.Fss;
using UnpackContainer.Department.Fss.Edo.ErrorOperate;
using UnpackContainer.Department.Fss.Edo.ErrorOperate.ErrorDoc;
using UnpackContainer.Department.Fss.Edo.ErrorOperate.ErrorTrans;
using UnpackContainer.Department.Fss.Edo.NotifyFss;
using UnpackContainer.Department.Fss.Edo.NotifyFss.TransData;
using UnpackContainer.Department.Fss.Edo.ReqMesFss;
using UnpackContainer.Department.Fss.Edo.ReqMesFss.DocPreparator;
using UnpackContainer.Department.Fss.Edo.SubNotifyFss;
using UnpackContainer.Department.Fss.Edo.SubNotifyFss.TransData;
using UnpackContainer.Interfaces.Base;
using UnpackContainer.Interfaces.Specials;
using UnpackContainer.Interfaces.Support;
using UnpackContainer.Support;

namespace UnpackContainer.Service
{
    public static class AppBuilder
    {
        /// <summary>
        /// Key for both the application's registration and its lookup, taken from the executing
        /// assembly's simple name, so the two uses stay in step if the assembly is renamed.
        /// </summary>
        public static string Name { get; } = Assembly.GetExecutingAssembly().GetName().Name;
        /// <summary>
        /// Resolve comes only after all the registrations below have been added, and it uses the
        /// same Name string that AddSingleton used, so the lookup finds the entry added first.
        /// </summary>
        public static IManagedApp Build(IServiceCollection serviceCollection)
        {
            serviceCollection = serviceCollection.AddSingleton<IManagedApp, Application>(Name);
            serviceCollection = AddSupport(serviceCollection);
            serviceCollection = AddDepartments(serviceCollection);
            return serviceCollection.Resolve<IManagedApp>(Name);
        }
        private static IServiceCollection AddSupport(this IServiceCollection serviceCollection)
        {
            // IUnpacker is the dependency that Application takes in its constructor.
            serviceCollection = serviceCollection.AddSingleton<IUnpacker, Unpacker>();
            serviceCollection = serviceCollection.AddSingleton<IUnpackSupport, UnpackSupport>();

            return serviceCollection;
        }
        private static IServiceCollection AddDepartments(this IServiceCollection serviceCollection)
        {
            // FSS is the only department registered here.
            serviceCollection = AddFss(serviceCollection);

            return serviceCollection;
        }
        private static IServiceCollection AddFss(this IServiceCollection serviceCollection)
        {
            // The department-level unpacker is registered without a name, while the Edo groups
            // below add several named ITypeOfEdoUnpacker<FssDocFlowType> entries.
            serviceCollection = serviceCollection.AddSingleton<IDepartmentUnpacker, FssCommonDisturb>();
            serviceCollection = AddFssEdo(serviceCollection);

            return serviceCollection;
        }
        private static IServiceCollection AddFssEdo(this IServiceCollection serviceCollection)
        {
            // The groups add more implementations of the same generic service types, such as
            // IFormatDetector<FssDocFlowType>, and give each one its own name so that they can sit
            // side by side.
            serviceCollection = Add2FssEdo(serviceCollection);
            serviceCollection = Add6FssEdo(serviceCollection);
            serviceCollection = Add7FssEdo(serviceCollection);
            serviceCollection = Add8FssEdo(serviceCollection);

            return serviceCollection;
        }
        private static IServiceCollection Add2FssEdo(this IServiceCollection serviceCollection)
        {
            // Error group: a format detector, a transport preparer, two document preparers for
            // ErrorFssDocType and the FssErrorCommon unpacker.
            serviceCollection = serviceCollection.AddSingleton<IFormatDetector<FssDocFlowType>, FssErrorFormatDetector>("FssErrorFormatDetector");
            serviceCollection = serviceCollection.AddSingleton<IPrepareTrans<ErrorFssTransType>, ErrorNotifyPreparer>("ErrorNotifyPreparator");
            serviceCollection = serviceCollection.AddSingleton<IPrepareDoc<ErrorFssDocType>, ErrorPackageDescPrepareDoc>("ErrorPackageDescPrepareDoc");
            // This entry's key is ErorDescPrepareDoc, which differs from the class name, so a
            // lookup by name has to use that exact string.
            serviceCollection = serviceCollection.AddSingleton<IPrepareDoc<ErrorFssDocType>, ErrorDescPrepareDoc>("ErorDescPrepareDoc");
            serviceCollection = serviceCollection.AddSingleton<ITypeOfEdoUnpacker<FssDocFlowType>, FssErrorCommon>("FssErrorCommon");

            return serviceCollection;
        }
        private static IServiceCollection Add6FssEdo(this IServiceCollection serviceCollection)
        {
            // Sub-notification group: an unpacker, a format detector and three
            // IPrepareTrans<SubNotifyFssTransType> preparers, each under its own name.
            serviceCollection = serviceCollection.AddSingleton<ITypeOfEdoUnpacker<FssDocFlowType>, SubNotifyFssCommon>("SubNotifyFssCommon");

            // The key PrepareTransNotify is used again in Add7FssEdo, but there it is registered
            // under IPrepareTrans<NotifyFssTransType>, a different service type.
            serviceCollection = serviceCollection.AddSingleton<IPrepareTrans<SubNotifyFssTransType>, PrepareTransSubNotify>("PrepareTransNotify");
            serviceCollection = serviceCollection.AddSingleton<IFormatDetector<FssDocFlowType>, ReqMesFssFormatDetector>("ReqMesFssFormatDetector");

            serviceCollection = serviceCollection.AddSingleton<IPrepareTrans<SubNotifyFssTransType>, DeliveryReceiptNotFssConfOperator>("DeliveryReceiptNotFssConfOperator");
            serviceCollection = serviceCollection.AddSingleton<IPrepareTrans<SubNotifyFssTransType>, RequestResultSubNotFss>("RequestResultSubNotFss");
            serviceCollection = serviceCollection.AddSingleton<IPrepareTrans<SubNotifyFssTransType>, SubNotFssConfOperator>("SubNotFssConfOperator");

            return serviceCollection;
        }

        static IServiceCollection Add7FssEdo(this IServiceCollection serviceCollection)
        {
            // Notification group: an unpacker, a detector and four
            // IPrepareTrans<NotifyFssTransType> preparers.
            serviceCollection = serviceCollection.AddSingleton<ITypeOfEdoUnpacker<FssDocFlowType>, NotifyFssCommon>("NotifyFssCommon");
            // Registered under the key NotifyFssInfo rather than under its class name.
            serviceCollection = serviceCollection.AddSingleton<IFormatDetector<FssDocFlowType>, NotifyFssFormatDetector>("NotifyFssInfo");

            serviceCollection = serviceCollection.AddSingleton<IPrepareTrans<NotifyFssTransType>, PrepareTransNotify>("PrepareTransNotify");
            serviceCollection = serviceCollection.AddSingleton<IPrepareTrans<NotifyFssTransType>, PrepareTransConfResultRead>("PrepareTransConfResultRead");
            serviceCollection = serviceCollection.AddSingleton<IPrepareTrans<NotifyFssTransType>, PrepareTransConfirmReadDelRes>("PrepareTransConfirmReadDelRes");
            serviceCollection = serviceCollection.AddSingleton<IPrepareTrans<NotifyFssTransType>, PrepareTransConfirmRead>("PrepareTransConfirmRead");
            
            return serviceCollection;
        }

        static IServiceCollection Add8FssEdo(this IServiceCollection serviceCollection)
        {
            // Request-message group: an unpacker, a detector and a single preparer for
            // ReqMesFssTransType.
            serviceCollection = serviceCollection.AddSingleton<ITypeOfEdoUnpacker<FssDocFlowType>, ReqMesFssCommon>("ReqMesFssCommon");
            serviceCollection = serviceCollection.AddSingleton<IFormatDetector<FssDocFlowType>, SubNoticeFssFormatDetector>("SubNoticeFssFormatDetector");

            serviceCollection = serviceCollection.AddSingleton<IPrepareTrans<ReqMesFssTransType>, PrepTransRequestMessageFss>("PrepTransRequestMessageFss");
            return serviceCollection;
        }
    }
}
