/*
 * Runs a repeating background job: Start launches Run, which calls OnInitialize once, repeats the
 * subclass's Execute with a TimesBetweenOperation pause until the token is cancelled, then calls
 * OnClose. The running task is held in _executeTask; Stop cancels nothing, so shutdown comes from
 * cancelling the token given to Start.
 */
namespace BackgroundService.Interfaces
{
    using Microsoft.Extensions.Logging;
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Фоновой сервис
    /// </summary>
    public abstract class TxBackgroundService : ITxBackgroundService
    {
        private Task _executeTask;
        private readonly ILogger<TxBackgroundService> _logger;
        protected abstract Task Execute(CancellationToken cancellationToken);

        public TimeSpan TimesBetweenOperation { get; set; }

        protected TxBackgroundService(ILogger<TxBackgroundService> logger)
        {
            _logger = logger;
        }

        public Task Start(CancellationToken token)
        {
            try
            {
                _executeTask = Run(token);
                // Run runs synchronously until its first pending await; a task already finished or
                // faulted is returned so its outcome reaches the caller, otherwise the loop
                // continues in the background.
                return _executeTask.IsCompleted ? _executeTask : Task.CompletedTask;
            }
            catch(Exception ex) 
            {
                _logger.LogError(ex, $"Ошибка при создании задачи в сервисе!");
                return Task.CompletedTask;
            }
        }

        public Task Stop()
        {
            try
            {
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Ошибка при остановки задачи!");
                return Task.CompletedTask;
            }
        }


        /// <summary>
        /// Внутренние работы сервиса
        /// </summary>
        public async Task Run(CancellationToken token)
        {
            try
            {
                await OnInitialize();

                while (!token.IsCancellationRequested)
                {
                    // Once the token is cancelled, these checks leave the loop and go on to OnClose
                    // instead of starting another round.
                    token.ThrowIfCancellationRequested();
                    await Execute(token);
                    token.ThrowIfCancellationRequested();
                    // With 5 s here and an Execute taking 2 s, rounds start about every 7 s; the
                    // default TimeSpan.Zero runs rounds back to back.
                    await Task.Delay(TimesBetweenOperation, token);
                    token.ThrowIfCancellationRequested();
                }

                await OnClose();
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                await OnClose();
            }
            catch (Exception e)
            {
                // Other failures, including a cancellation not caused by this token, skip OnClose
                // and are rethrown into _executeTask.
                Console.WriteLine(e);
                throw;
            }
        }

        protected virtual Task OnInitialize()
        {
            return Task.CompletedTask;
        }
        
        protected virtual Task OnClose()
        {
            return Task.CompletedTask;
        }
    }
}
