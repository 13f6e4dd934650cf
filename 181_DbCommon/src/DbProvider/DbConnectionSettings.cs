/*
 * Reports whether each DbContext type passed in can reach its database, resolving the contexts
 * from a fresh DI scope on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Db.Interfaces.DbProvider;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Db.Common.DbProvider
{
    /// <summary>
    /// Подключаться к БД можно, когда к каждой зарегистрированной БД (контексту) удаётся подключиться.
    /// </summary>
    public class DbConnectionSettings : IDbSettings
    {
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// With no types in this list the property is true.
        /// </summary>
        private readonly IReadOnlyCollection<Type> _contextTypes;

        public DbConnectionSettings(IServiceProvider serviceProvider, IReadOnlyCollection<Type> contextTypes)
        {
            _serviceProvider = serviceProvider;
            _contextTypes = contextTypes;
        }

        public bool IsConnectionAllowed
        {
            get
            {
                // Contexts resolved from this scope are disposed along with it when the getter
                // returns.
                using var scope = _serviceProvider.CreateScope();
                // All stops at the first context that cannot connect, so later contexts are not
                // tried.
                return _contextTypes.All(type => ((DbContext)scope.ServiceProvider.GetRequiredService(type)).Database.CanConnect());
            }
        }
    }
}
