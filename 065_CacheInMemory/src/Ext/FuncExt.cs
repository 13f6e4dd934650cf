using System;
using System.Threading;
using System.Threading.Tasks;

namespace Cache.InMemory.Ext
{
    internal static class FuncExt
    {
        public static T EvaluateAsync<T>(this Func<string, CancellationToken, T> func, string key, TimeSpan timeout)
        {
            var cancellation = new CancellationTokenSource();
            var backgroundTask = Task.Factory.StartNew(() => func.Invoke(key, cancellation.Token));

            // If the function throws, Wait rethrows it wrapped in an AggregateException. On a
            // timeout the function is told to stop.
            if (!backgroundTask.Wait(timeout))
            {
                cancellation.Cancel();
                throw new TimeoutException("Превышено время ожидания результата проверки!");
            }

            return backgroundTask.Result;
        }
    }
}
