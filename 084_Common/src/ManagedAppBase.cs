/*
 * Abstract managed-app base that stores the logger from its constructor for subclasses, which
 * implement Run with a cancellation token.
 */
using System.Threading;
using Common.Interfaces;
using Logger.Interfaces;

namespace Common
{
    public abstract class ManagedAppBase : IManagedApp
    {
        protected readonly ILogger<ManagedAppBase> Logger;
        public abstract void Run(CancellationToken token);

        protected ManagedAppBase(ILogger<ManagedAppBase> logger)
        {
            this.Logger = logger;
        }
    }
}
