/*
 * Tests a local cache provider that SetUp resolves from a container built for each test and
 * TearDown disposes. The cases cover saving, reading and removing a value, the argument checks,
 * and reads that wait for a value until a deadline, including that a wait that timed out no longer
 * takes a value saved afterwards.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Cache.InMemory;
using Cache.Interfaces;
using Cache.Interfaces.Exc;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;

namespace WebModule.Tests
{
    public class CacheProviderTests
    {
        private ServiceProvider _provider;
        private ILocalCacheProvider _cache;

        [SetUp]
        public void SetUp()
        {
            _provider = Services.Build(s => s.AddCacheProvider());
            _cache = _provider.GetRequiredService<ILocalCacheProvider>();
        }

        [TearDown]
        public void TearDown() => _provider.Dispose();

        [Test]
        public void ValueIsSavedReadAndTakenOut()
        {
            _cache.SaveDataToCache("key", "value");
            Assert.AreEqual("value", _cache.ReceiveDataFromCache<string>("key"));
            // The plain read leaves the value in place, so the removing read still finds it, and
            // after that the key is gone.
            Assert.AreEqual("value", _cache.ReceiveDataFromCacheAndRemove<string>("key"));

            // A miss throws an exception that carries the requested key, while the OrDefault read
            // returns null for the same miss.
            var missing = Assert.Throws<ItemNotFoundException>(() => _cache.ReceiveDataFromCache<string>("key"));
            Assert.AreEqual("key", missing.Key);
            Assert.IsNull(_cache.ReceiveDataFromCacheOrDefault<string>("key"));
        }

        [Test]
        public void EmptyKeysAndNullValuesAreRefused()
        {
            // An empty key, a null value and a null key are each expected to fail with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => _cache.SaveDataToCache("", "value"));
            Assert.Throws<ArgumentException>(() => _cache.SaveDataToCache<string>("key", null));
            Assert.Throws<ArgumentException>(() => _cache.ReceiveDataFromCacheOrDefault<string>(null));
        }

        /// <summary>
        /// A read that timed out stops waiting: a value saved after it stays in the cache.
        /// </summary>
        [Test]
        public void WaitingReadGetsAValueSavedLaterOrTimesOut()
        {
            // The save runs about 100 ms later on another thread, while the removing read waits up
            // to 10 s for it.
            var later = Task.Delay(100).ContinueWith(_ => _cache.SaveDataToCache("result", "done"));
            Assert.AreEqual("done", _cache.GetFromCacheWithRetryInTimeAndRemove<string>("result", TimeSpan.FromSeconds(10)));
            // Waiting on the task makes sure the save has finished, so the null below shows that
            // the waiting read removed the value.
            later.Wait();
            Assert.IsNull(_cache.ReceiveDataFromCacheOrDefault<string>("result"));

            Assert.Throws<TimeoutException>(() => _cache.GetFromCacheWithRetryInTime<string>("never", TimeSpan.FromMilliseconds(200)));
            Assert.Throws<TimeoutException>(() => _cache.GetFromCacheWithRetryInTimeAndRemove<string>("late", TimeSpan.FromMilliseconds(200)));
            // This value is saved after the 200 ms wait on the same key has timed out. The 200 ms
            // sleep gives any wait still running time to take it, and the value left in place
            // shows that none did.
            _cache.SaveDataToCache("late", "kept");
            Thread.Sleep(200);
            Assert.AreEqual("kept", _cache.ReceiveDataFromCacheOrDefault<string>("late"));
        }
    }
}
