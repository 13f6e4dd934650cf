/*
 * Exercises the stream store registered by AddStreamNetProvider. Each test resolves it from a
 * container that SetUp builds and TearDown disposes. The tests cover the Add/Get/Remove round
 * trip, how each removal variant treats an unknown id, dropping a stream that was closed outside
 * the store, and which operations close the stored stream. The last test disposes the container
 * itself, so TearDown disposes it a second time.
 */
using System;
using System.IO;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using StreamProvider.Abstraction;
using StreamProvider.Abstraction.Exc;
using StreamProvider.NetImpl;

namespace WebModule.Tests
{
    public class StreamStoreTests
    {
        private ServiceProvider _provider;
        private IStreamProvider _store;

        [SetUp]
        public void SetUp()
        {
            _provider = Services.Build(s => s.AddStreamNetProvider());
            _store = _provider.GetRequiredService<IStreamProvider>();
        }

        [TearDown]
        public void TearDown() => _provider.Dispose();

        [Test]
        public void StreamIsAddedFetchedRewoundAndRemoved()
        {
            var content = new MemoryStream(new byte[] { 1, 2, 3 });
            var id = _store.Add(content);
            // Reading one byte moves Position to 1, so the zero asserted after Get shows that Get
            // rewinds the stored stream rather than handing it out where it was left.
            content.ReadByte();

            var fetched = _store.Get(id);
            Assert.AreSame(content, fetched);
            Assert.AreEqual(0, fetched.Position);

            _store.Remove(id);
            var notFound = Assert.Throws<StreamNotFoundException>(() => _store.Get(id));
            Assert.AreEqual(id, notFound.ContentNotFoundId);
            Assert.IsTrue(content.CanRead, "Remove leaves the stream open");
        }

        [Test]
        public void UnknownIdsAreRefusedOrReportedFalse()
        {
            var unknown = Guid.NewGuid();
            Assert.Throws<StreamNotFoundException>(() => _store.Remove(unknown));
            Assert.Throws<StreamNotFoundException>(() => _store.RemoveWithReturn(unknown));
            Assert.IsFalse(_store.TryRemove(unknown, out var stream));
            Assert.IsNull(stream);
            Assert.IsFalse(_store.TryRemoveWithDispose(unknown));
        }

        [Test]
        public void StreamClosedElsewhereIsDroppedOnGet()
        {
            var content = new MemoryStream(new byte[] { 1 });
            var id = _store.Add(content);
            content.Dispose();

            // The first Get on a disposed stream fails with the general provider exception and
            // drops the entry, which is why the second Get reports the id as not found.
            Assert.Throws<StreamProviderException>(() => _store.Get(id));
            Assert.Throws<StreamNotFoundException>(() => _store.Get(id));
        }

        [Test]
        public void RemoveWithDisposeClosesAndContainerDisposeClosesTheRest()
        {
            var first = new MemoryStream(new byte[] { 1 });
            var second = new MemoryStream(new byte[] { 2 });
            _store.RemoveWithDispose(_store.Add(first));
            _store.Add(second);
            Assert.IsFalse(first.CanRead);

            _provider.Dispose();
            Assert.IsFalse(second.CanRead);
        }
    }
}
