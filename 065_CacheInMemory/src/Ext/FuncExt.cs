using System;
using System.Threading.Tasks;

namespace Cache.InMemory.Ext
{
    internal static class FuncExt
    {
        public static T EvaluateAsync<T>(this Func<string, T> func, string key, TimeSpan timeout)
        {
            var backgroundTask = Task.Factory.StartNew(() => func.Invoke(key));

            // If the function throws, Wait rethrows it wrapped in an AggregateException.
            if (!backgroundTask.Wait(timeout))
            {
                throw new TimeoutException("Превышено время ожидания результата проверки!");
            }

            return backgroundTask.Result;
        }
    }
}
