/*
 * Registers ProgressFactory for IProgressFactory, one instance per DI scope, and returns the
 * collection for chaining.
 */
using Common.ProgressEdo.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Common.ProgressEdo
{
    public static class Di
    {
        public static IServiceCollection AddProgressEdoFactory(this IServiceCollection sc)
        {
            return sc.AddScoped<IProgressFactory, ProgressFactory>();
        }
    }
}
