using System.Threading;

namespace Common.Interfaces
{
    /// <summary>
    /// Интерфейс запуска основного асинхронного метода.
    /// </summary>
    public interface IManagedApp
    {
        /// <summary>
        /// The caller signals the token to ask the main work to stop.
        /// </summary>
        void Run(CancellationToken token);
    }
}
