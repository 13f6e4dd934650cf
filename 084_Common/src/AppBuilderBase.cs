/*
 * Abstract app builder that keeps the service collection from its constructor and leaves building
 * the managed app to subclasses.
 */
using DepInj.Interfaces;
using Common.Interfaces;

namespace Common
{
    public abstract class AppBuilderBase : Interfaces.IAppBuilder
    {
        /// <summary>
        /// The setter is private, so the collection is fixed at construction.
        /// </summary>
        public IServiceCollection Services { get; private set; }
        public abstract IManagedApp Build();

        protected AppBuilderBase(IServiceCollection services)
        {
            Services = services;
        }
    }
}
