/*
 * Checks the router's Build and dispatch. Build collects the routes of the registered controllers,
 * and lookup matches paths in any case. An unknown path answers 500, and a route declared twice
 * makes Build throw. The duplicate case loads a second copy of WindowController's assembly into a
 * collectible AssemblyLoadContext, builds, unloads the copy and forces collection until one copy
 * remains, so later tests see a single set of routes.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Threading.Tasks;
using Browser.Shared.Json;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using Router.Base;
using Router.Base.Exceptions;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.RouteHandler;
using Router.Shared.Models;
using Router.Shared.Support.WebView;

namespace WebModule.Tests
{
    public class RouterBuildTests
    {
        /// <summary>
        /// A route message as the page posts it and 132's CommonViewModel reads it.
        /// </summary>
        internal static IRouteMessage PageMessage(string route) =>
            MessageJson.To<RouteMessage>($"{{\"messageType\":\"route\",\"route\":\"{route}\",\"body\":\"\",\"_requestId\":\"req-1\"}}");

        [Test]
        public async Task BuildCollectsTheWindowRoutesLowercased()
        {
            using var provider = Services.Build(s => s.AddRouter());
            var router = provider.GetRequiredService<IRouter>();
            router.Build();

            // The path is in mixed case and the url argument is percent-encoded; the result
            // carries the decoded url and a redirect holding the id and boxName.
            var result = await router.DispatchAsync(PageMessage("https://web.referent/API/Window/OpenId?url=https%3A%2F%2Fweb.referent%2Ffss&id=7&boxName=box1"));

            Assert.AreEqual(200, result.StatusCode);
            Assert.AreEqual("https://web.referent/fss", result.Result);
            // The same result is also an IHandlerRedirectResult whose data is a
            // SprinterDataRedirect.
            var redirect = (SprinterDataRedirect)((IHandlerRedirectResult)result).RedirectData;
            Assert.AreEqual(("7", "box1"), (redirect.Id, redirect.BoxName));
            // The _requestId read from the page's message is echoed in the serialised result.
            StringAssert.Contains("\"_requestId\":\"req-1\"", MessageJson.Serialize(result));
        }

        [Test]
        public async Task UnknownPathGivesTheRoutersNotFoundResult()
        {
            using var provider = Services.Build(s => s.AddRouter());
            var router = provider.GetRequiredService<IRouter>();
            router.Build();

            var result = await router.DispatchAsync(PageMessage("https://web.referent/api/window/resize"));

            // Not found answers 500 with the requested address as the result.
            Assert.AreEqual(500, result.StatusCode);
            Assert.AreEqual("https://web.referent/api/window/resize", result.Result);
        }

        /// <summary>
        /// A second copy of 038's assembly, loaded into a collectible context, brings every window route a second time;
        /// the copy is unloaded afterwards so that the other tests' Build sees one copy.
        /// </summary>
        [Test]
        public void RouteStandingTwiceStopsBuild()
        {
            // Only a WeakReference comes back, so this method holds no strong reference to the
            // context.
            var copy = LoadCopyOf(typeof(WindowController).Assembly);
            try
            {
                // BuildRouter builds a new provider whose Build now meets every window route
                // twice.
                Assert.Throws<RouteDuplicationException>(BuildRouter);
            }
            finally
            {
                Unload(copy);
            }
            // The unload ends on the finalizer's thread after the context is collected: wait until the copy has left.
            for (var i = 0; (copy.IsAlive || LoadedCopies() > 1) && i < 100; i++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            // After at most 100 rounds the assembly has to be loaded exactly once again.
            Assert.AreEqual(1, LoadedCopies());
        }

        /// <summary>
        /// NoInlining on these helpers keeps their locals out of the test method's frame, so none
        /// of them keeps the collectible context alive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int LoadedCopies() =>
            AppDomain.CurrentDomain.GetAssemblies().Count(a => a.FullName == typeof(WindowController).Assembly.FullName);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void BuildRouter()
        {
            using var provider = Services.Build(s => s.AddRouter());
            provider.GetRequiredService<IRouter>().Build();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference LoadCopyOf(Assembly assembly)
        {
            var context = new AssemblyLoadContext("copy", isCollectible: true);
            context.LoadFromAssemblyPath(assembly.Location);
            return new WeakReference(context);
        }

        /// <summary>
        /// Target is null once the context has been collected, and ?. then skips Unload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Unload(WeakReference context) => ((AssemblyLoadContext)context.Target)?.Unload();
    }
}
