/*
 * Registers the calculation and description services as singletons in the dependency container.
 * Each composite (ISupRegInfo, IEdoTypeInfo, IOperateWithTransStatus) is registered next to the
 * FSS implementation of its per-department interface. Each composite's constructor takes a
 * sequence of that interface. The per-department entries and the two ISupRegEdo entries carry
 * names so several can share one interface.
 */
using CommonModule.Interfaces.CalcInfo.DataPreparator;
using CommonModule.Interfaces.CalcInfo.EdoDesc;
using CommonModule.Interfaces.CalcInfo.RegInfo;
using CommonModule.Interfaces.CalcInfo.CalcOutTrans.Base;
using CommonModule.Interfaces.CalcInfo.RegInfo.Base;

using CommonModule.Reglament.CalcDesc.Dep.Fss;
using CommonModule.Reglament.CalcDesc.Dep.Fss.RegInfo;
using DepInj.Interfaces;
using CommonModule.Reglament.Department.Fss;

namespace CommonModule.Reglament.CalcDesc
{
    public static class RegAllAboutRegInfo
    {
        
        /// <summary>
        /// Entry point that chains all registrations on one collection and returns it, so callers
        /// can keep chaining.
        /// </summary>
        public static IServiceCollection RegAllInfo(IServiceCollection serviceCollection)
        {
            return serviceCollection.
                AddSingleton<ISupRegInfo, SupRegInfo>().
                AddSingleton<ISupRegEdo<FssDocFlowType>, NoticeSupRegInfo>("NoticeSupRegInfo").
                RegIndo(). //Данными заведует dep
                RegEdoType().
                RegCalcOutTrans().//Определение очков выхода
                OperateWitTransStatusCom().
                AddSingleton<ISupRegEdo<FssDocFlowType>, SubNoticeSupRegInfo>("SubNoticeSupRegInfo").
                AddSingleton<ISupRegDepartment, FssCommonInfo>();
        }

        private static IServiceCollection RegIndo(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<IDataPreparer<FssXmlDecl.FssXmlPackageDescription>, FssDataPreparer>();
        }

        private static IServiceCollection RegEdoType(this IServiceCollection serviceCollection)
        {
            // Registers the EDO type composite together with the FSS implementation it dispatches
            // to.
            return serviceCollection.
                AddSingleton<IEdoTypeInfo, EdoTypeInfo>().
                AddSingleton<IEdoTypeInfoDep, FssEdoTypeInfo>("FssEdoTypeInfo");
        }

        private static IServiceCollection RegCalcOutTrans(this IServiceCollection serviceCollection)
        {
            return serviceCollection.
                AddSingleton<ICalcOutTrans, CalcOutTrans>();
        }

        /// <summary>
        /// Registers the status composite and the FSS department handler it routes to.
        /// </summary>
        private static IServiceCollection OperateWitTransStatusCom(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AddSingleton<IOperateWithTransStatus, OperateWitTransStatusCom>().
                AddSingleton<IOperateWithTransStatusDep, FssOperateWithTransStatus>("OperateWitTransStatusCom");
        }
    }
}
