/*
 * Starts reindexing of one box for a given department. Each call opens a fresh
 * dependency-injection scope, resolves the reindexer factory from it, picks the reindexer
 * registered for the department and awaits its run on the box name. The scope is disposed only
 * after that run finishes, so services resolved from it last for exactly one call.
 */
using System;
using System.Threading.Tasks;
using Common.Interfaces.Models.DocFlowTrans;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.Extensions.DependencyInjection;
using EdoHandler.MessageHandler.Exceptions;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Reindexation;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace EdoHandler.MessageHandler.Preparer.Reindexation
{
    /// <summary>
    ///     Вызыватель реиндексации
    /// </summary>
    public class ReindexateCaller : IReindexateCaller
    {
        /// <summary>
        /// Root provider, kept so that each call can create its own scope.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        public ReindexateCaller(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        ///     Запуск процесса реиндексации
        /// </summary>
        /// <param name="departmentType">Тип департамента</param>
        public async Task ReindexateAsync(DepartmentType departmentType, string boxName)
        {
            using var sp = _serviceProvider.CreateScope();
            // Requires IReindexerFactory to be registered in the container, because the result is
            // used without a check.
            var reindexerFactory = sp.ServiceProvider.GetService<IReindexerFactory>();

            // For a department with no registered reindexer, GetReindexer throws
            // NotSupportedReindexationException before any work starts. The box name is passed
            // through unchanged.
            await reindexerFactory.GetReindexer(departmentType).ReindexateAsync(boxName);
        }
    }
}
