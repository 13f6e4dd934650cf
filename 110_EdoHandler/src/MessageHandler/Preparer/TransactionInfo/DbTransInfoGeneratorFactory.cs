/*
 * Picks the DbTransInfo generator for a department: Fss gets FssDbTransInfoGenerator, Pfr gets
 * SocFundDbTransInfoGenerator, and every other department gets DbTransInfoGeneratorBase. Each
 * instance is built by ActivatorUtilities with its constructor arguments resolved from the service
 * provider.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.TransactionInfo
{
    public class DbTransInfoGeneratorFactory : IDbTransInfoGeneratorFactory
    {
        private readonly IServiceProvider _provider;

        public DbTransInfoGeneratorFactory(IServiceProvider provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// Creates a new generator on every call; nothing is cached. Departments are compared with
        /// Equals against the casted department constants.
        /// </summary>
        public IDbTransInfoGenerator GetTransInfoGenerator(DepartmentType departmentType)
        {
            if (departmentType.Equals((DepartmentType)ZalneTro.Departments.DepartmentType.Fss))
            {
                return ActivatorUtilities.CreateInstance<FssDbTransInfoGenerator>(_provider);
            }

            if (departmentType.Equals((DepartmentType)ZalneTro.Departments.DepartmentType.Pfr))
            {
                return ActivatorUtilities.CreateInstance<SocFundDbTransInfoGenerator>(_provider);
            }

            return ActivatorUtilities.CreateInstance<DbTransInfoGeneratorBase>(_provider);
        }
    }
}
