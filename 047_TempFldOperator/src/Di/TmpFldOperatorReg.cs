using Microsoft.Extensions.DependencyInjection;
using TempFldOperator.Interfaces;
using TempFldOperator.Interfaces.Settings;

namespace TempFldOperator.Di;

/// <summary>
/// Расширения регистрации зависимостей IServiceCollection
/// </summary>
public static class TmpFldOperatorReg
{
    /// <summary>
    /// Регистрация сервиса ITempFldOperator
    /// </summary>
    public static IServiceCollection AddTempFldOperator(
        this IServiceCollection serviceCollection,
        ITempFldSettings settings) 
        => serviceCollection
            .AddSingleton(settings)
            .AddSingleton<ITempFldOperator, TempFldOperator>();

    /// <summary>
    /// Регистрация сервиса ITempFldOperator в контейнере модульной системы; у неё нет логгера
    /// Microsoft.Extensions.Logging, поэтому оператор пишет в NullLogger.
    /// </summary>
    public static DepInj.Interfaces.IServiceCollection AddTempFldOperator(
        this DepInj.Interfaces.IServiceCollection serviceCollection,
        ITempFldSettings settings)
        => serviceCollection.AddSingleton<ITempFldOperator>(
            new TempFldOperator(Microsoft.Extensions.Logging.Abstractions.NullLogger<TempFldOperator>.Instance, settings));
}
