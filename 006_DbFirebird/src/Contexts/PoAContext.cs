/*
 * EF Core context for the database described by DoverDbSettings. The settings are read once in the
 * constructor, then used in OnConfiguring to attach logging if enabled and to connect through the
 * shared connection-string builder. The entity model comes from DoverDbBuilder.
 */
using Config.Interfaces;
using Config.Interfaces.Parts;
using Db.Common.ModelBuilders;
using Db.Firebird.Config;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Db.Firebird.Contexts;

public class PoAContext : DbContext
{
    private readonly IDbSettings _dbSettings;
    private readonly ILoggerFactory _loggerFactory;

    public PoAContext(IWebAppConfig appSettings,ILoggerFactory loggerFactory)
    {
        _dbSettings = appSettings.DoverDbSettings;
        _loggerFactory = loggerFactory;
    }
        
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        base.OnConfiguring(optionsBuilder);
        // The injected logger factory is attached only when the settings enable logging; otherwise
        // it is held but unused.
        if (_dbSettings.IsLoggerEnabled)
            optionsBuilder.UseLoggerFactory(_loggerFactory);
        optionsBuilder.UseFirebird(FirebirdDbConfig.GenerateConnectionString(_dbSettings),
            q =>
            {
                // Both switches are off, so the provider does not wrap string literals and
                // parameters in explicit type casts in the SQL it generates.
                q.WithExplicitStringLiteralTypes(false);
                q.WithExplicitParameterTypes(false);
            });
    }

    /// <summary>
    /// Фактически модель БД
    /// </summary>
    /// <param name="modelBuilder"></param>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
        // All entity mappings for this context come from the shared DoverDbBuilder.
        DoverDbBuilder.BuildPoADbModel(modelBuilder);
    }
}
