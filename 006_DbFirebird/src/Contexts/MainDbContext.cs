using System;
using Config.Interfaces;
using Config.Interfaces.Parts;
using Db.Common.ModelBuilders;
using Db.Firebird.Config;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Db.Firebird.Contexts;

/// <summary>
/// EF Core context for the main database, configured from MainRefDbSettings.
/// </summary>
public class MainDbContext : DbContext
{
    private readonly IDbSettings _dbSettings;
    private readonly ILoggerFactory _loggerFactory;

    public MainDbContext(IWebAppConfig appSettings,ILoggerFactory loggerFactory)
    {
        _loggerFactory = loggerFactory;
        _dbSettings = appSettings.MainRefDbSettings;
    }
    //Объявляем методы-аналоги встроенной функции COALESCE
    //для логического объединения NULL-able аргумента со значением по умолчанию
    // ReSharper disable once MemberCanBeMadeStatic.Global
    public string Coalesce(string prm1, string prm2) => throw new InvalidOperationException(); 
    // ReSharper disable once MemberCanBeMadeStatic.Global
    public bool CoalesceBool(bool? prm1, int prm2) => throw new InvalidOperationException();

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        base.OnConfiguring(optionsBuilder);
        // The logger factory is attached only when the settings enable logging.
        if (_dbSettings.IsLoggerEnabled)
            optionsBuilder.UseLoggerFactory(_loggerFactory);
        optionsBuilder.UseFirebird(FirebirdDbConfig.GenerateConnectionString(_dbSettings),
            q =>
            {
                // Generated SQL carries no explicit type casts on string literals or parameters.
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

        // Entity mappings come first, and the function mappings below are added to that model.
        MainDbModelBuilder.BuildMainDbModel(modelBuilder);
        //HasDbFunction описывает функцию COALESCE, которая на уровне БД уже есть.

        //функции-аналоги на C#, которые нужно использовать слева от string
        modelBuilder.HasDbFunction(typeof(MainDbContext).GetMethod("Coalesce", new Type[] { typeof(string), typeof(string) }), opts =>
        {
            // Maps Coalesce to the server's built-in COALESCE. Its C# body always throws, so it
            // works only inside LINQ queries translated to SQL.
            opts.HasName("COALESCE").IsBuiltIn();
            // The result is nullable only when prm1 is, and prm2 is the fallback value.
            opts.HasParameter("prm1").PropagatesNullability();
            opts.HasParameter("prm2");
        });
        // ReSharper disable once ConstantNullCoalescingCondition
        //функции-аналоги на C#, которые нужно использовать слева от bool?
        //в бд COALESCE можно использовать изменяя резульат приведением к bool.
        modelBuilder.HasDbFunction(typeof(MainDbContext).GetMethod("CoalesceBool", new Type[] { typeof(bool?), typeof(int) }), opts =>
        {
            // The same COALESCE mapping for bool?: the int fallback is sent to the database and
            // the result is read back as bool.
            opts.HasName("COALESCE").IsBuiltIn();
            opts.HasParameter("prm1").PropagatesNullability();
            opts.HasParameter("prm2");
        });
    }
}
