/*
 * Tests the DepInj.Unity ServiceCollection wrapper. ResolveAll and constructor IEnumerable
 * parameters see only named registrations. Named and unnamed registrations of one interface
 * resolve separately. The per-thread lifetime gives one instance per thread. IPart and its
 * implementations are empty marker types.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DepInj.Unity;
using NUnit.Framework;

namespace ModuleSystem.Tests
{
    public class ServiceCollectionTests
    {
        public interface IPart { }
        public class PartA : IPart { }
        public class PartB : IPart { }
        public class PartC : IPart { }

        public class PartUser
        {
            /// <summary>
            /// ToList copies the resolved parts once, at construction.
            /// </summary>
            public PartUser(IEnumerable<IPart> parts) => Parts = parts.ToList();
            public List<IPart> Parts { get; }
        }

        [Test]
        public void ResolveAllReturnsOnlyNamedRegistrations()
        {
            var services = new ServiceCollection()
                .AddSingleton<IPart, PartA>("a")
                .AddSingleton<IPart, PartB>("b")
                .AddSingleton<IPart, PartC>();

            // PartC is registered without a name, so only PartA and PartB come back.
            CollectionAssert.AreEquivalent(new[] { typeof(PartA), typeof(PartB) }, services.ResolveAll<IPart>().Select(p => p.GetType()));
        }

        [Test]
        public void ConstructorEnumerableGetsTheNamedSingletons()
        {
            var services = new ServiceCollection()
                .AddSingleton<IPart, PartA>("a")
                .AddSingleton<IPart, PartB>("b");

            var user = services.Resolve<PartUser>();

            Assert.AreEqual(2, user.Parts.Count);
            // AreSame shows the injected part is the very singleton that the named resolve
            // returns, not a second instance.
            Assert.AreSame(services.Resolve<IPart>("a"), user.Parts.OfType<PartA>().Single());
        }

        [Test]
        public void NamedAndUnnamedRegistrationsResolveApart()
        {
            var services = new ServiceCollection()
                .AddSingleton<IPart, PartA>()
                .AddSingleton<IPart, PartB>("b");

            Assert.IsInstanceOf<PartA>(services.Resolve<IPart>());
            Assert.IsInstanceOf<PartB>(services.Resolve<IPart>("b"));
        }

        [Test]
        public void PerThreadLifetimeGivesOneInstancePerThread()
        {
            var services = new ServiceCollection().AddPerTreadLifeManage<IPart, PartA>();
            var first = services.Resolve<IPart>();
            IPart other = null;
            var thread = new Thread(() => other = services.Resolve<IPart>());
            thread.Start();
            // Join makes sure the other thread has stored its instance before the assertions read
            // it.
            thread.Join();

            Assert.AreSame(first, services.Resolve<IPart>());
            Assert.IsNotNull(other);
            // The same thread gets the same instance twice, while the other thread got its own.
            Assert.AreNotSame(first, other);
        }
    }
}
