/*
 * Adds the Firebird data-access types to the service collection so that IDbOperation and its three
 * storage operators can be resolved.
 */
using System;
using DbAbstr.Firebird.DbDecl;
using DbAbstr.Firebird.DbOperation;
using DbAbstr.Interfaces;
using DbAbstr.Interfaces.TblOpertator;
using DepInj.Interfaces;
using Exception = System.Exception;

namespace DbAbstr.Firebird
{
    public static class RegisterDepForDp
    {
        /// <summary>
        ///     Регистрирует все что нужно для работы с базой данных
        /// </summary>
        /// <param name="serviceCollection"></param>
        /// <returns></returns>
        public static IServiceCollection RegisterDb(this IServiceCollection serviceCollection)
        {
            // ReferenDbContext is registered as its own class because each operator's constructor
            // asks for the concrete context. FbDbOperation can be built because all three operator
            // interfaces it needs are registered here as well.
            return serviceCollection
                .AddPerTreadLifeManage<ReferenDbContext>()
                .AddPerTreadLifeManage<IDbOperation, FbDbOperation>()
                .AddPerTreadLifeManage<IFssStorageOperator, FbFssStorageOperator>()
                .AddPerTreadLifeManage<IDocFlowStorageOperator, FbDocFlowStorageOperator>()
                .AddPerTreadLifeManage<IContentStorageOperator, FbContentStorageOperator>();
        }
    }
}
