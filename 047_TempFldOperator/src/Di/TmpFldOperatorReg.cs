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
}
