/*
 * Collects disposables registered by other services and releases them all at once, by async or
 * sync disposal. Both paths end by clearing and nulling both lists, so a second dispose does
 * nothing. Adding to either list after disposal throws NullReferenceException, because the
 * properties are then null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ZalneTro.Abstractions.Temp;

namespace ZalneTro.Helpers.Temp
{
    internal sealed class DisposeManager : IDisposeManager
    {
        public IList<IDisposable> Disposables { get; private set; } = new List<IDisposable>();
        public IList<IAsyncDisposable> AsyncDisposables { get; private set; } = new List<IAsyncDisposable>();

        public async ValueTask DisposeAsync()
        {
            // The async path disposes async items first, then sync items, and prefers DisposeAsync
            // when an item supports both. Dispose(false) afterwards only repeats the list cleanup.
            await DisposeAsyncCore();
            Dispose(false);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Disposables != null)
                {
                    foreach (var disposable in Disposables)
                        disposable.Dispose();
                }

                if (AsyncDisposables != null)
                {
                    // In the sync path, an async-only item that does not also implement
                    // IDisposable is skipped. A FileStream, as registered by TempManager,
                    // implements both and is closed here.
                    foreach (var disposable in AsyncDisposables)
                        if (disposable is IDisposable item)
                            item.Dispose();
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
            if (AsyncDisposables != null)
            {
                foreach (var disposable in AsyncDisposables)
                    if (disposable != null)
                        await disposable.DisposeAsync().ConfigureAwait(false);
            }

            if (Disposables != null)
            {
                foreach (var disposable in Disposables)
                    if (disposable is IAsyncDisposable ad)
                        await ad.DisposeAsync().ConfigureAwait(false);
                    else
                        disposable.Dispose();
            }

            DisposeCore();
        }

        private void DisposeCore()
        {
            AsyncDisposables?.Clear();
            AsyncDisposables = null;

            Disposables?.Clear();
            Disposables = null;
        }
    }
}
