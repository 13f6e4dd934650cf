/*
 * Contract for a background service started with a cancellation token and stopped.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BackgroundService.Interfaces
{
    public interface ITxBackgroundService
    {
        Task Start(CancellationToken token);
        Task Stop();
    }
}
