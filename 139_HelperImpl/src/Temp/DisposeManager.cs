/*
 * Collects disposables and async disposables handed to it and disposes them when it is itself
 * disposed, either synchronously or asynchronously. Both paths end in DisposeCore, which empties
 * and nulls the lists, so a second disposal finds nothing left to release. The lists are exposed
 * for callers to fill, as TempManager does with its file streams.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Helper.Interface.Temp;

namespace Helper.Impl.Temp
{
    /// <summary>
    /// Очень простой dispose manager
    /// </summary>
    /// <remarks>
    /// Нельзя делать обычные финализаторы
    /// Сделал такой вариант https://docs.microsoft.com/en-us/dotnet/api/system.idisposable
    /// </remarks>
    sealed class DisposeManager: IDisposeManager
    {
        public IList<IDisposable> Disposables { get; private set; } = new List<IDisposable>();
        public IList<IAsyncDisposable> AsyncDisposables { get; private set; } = new List<IAsyncDisposable>();

        public async ValueTask DisposeAsync()
        {
            await DisposeAsyncCore();

            // The async path has already released everything, so Dispose(false) only repeats
            // DisposeCore on lists that are now null.
            Dispose(false);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                //Сначала синхронные
                if (Disposables != null)
                {
                    foreach (var disposable in Disposables)
                    {
                        disposable.Dispose();
                    }
                }

                //Потом асинхронные
                if (AsyncDisposables != null)
                {
                    foreach (var asyncDisposable in AsyncDisposables)
                    {
                        // On the synchronous path an item that implements only IAsyncDisposable is
                        // skipped, since it cannot be disposed without awaiting.
                        if (asyncDisposable is IDisposable disposable)
                            disposable.Dispose();
                    }
                }
            }

            DisposeCore();
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private async ValueTask DisposeAsyncCore()
        {
            //Сначала асинхронные
            if (AsyncDisposables != null)
            {
                foreach (var asyncDisposable in AsyncDisposables)
                {
                    if (asyncDisposable != null)
                    {
                        await asyncDisposable.DisposeAsync().ConfigureAwait(false);
                    }
                }
            }
            
            //Потом синхронные
            if (Disposables != null)
            {
                foreach (var disposable in Disposables)
                {
                    // Synchronous entries that also implement IAsyncDisposable are disposed
                    // asynchronously instead of through Dispose.
                    if (disposable is IAsyncDisposable asyncDisposable)
                    {
                        await asyncDisposable.DisposeAsync().ConfigureAwait(false);
                    }
                    else
                    {
                        disposable.Dispose();
                    }
                }
            }
            DisposeCore();
        }

        private void DisposeCore()
        {
            // Clearing and then nulling makes repeated disposal do nothing; the null checks above
            // exist for this state.
            AsyncDisposables?.Clear();
            AsyncDisposables = null;

            Disposables?.Clear();
            Disposables = null;
        }
    }
}
