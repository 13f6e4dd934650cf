/*
 * Runs the MK adapter module's loop on a long-running task, posts one validation request to its
 * topic and reads the outcome back from the in-memory cache that the test registered itself. The
 * request names its document by the id that the stream provider returned, so the module gets the
 * bytes through the same container. The result is cached under the request id in string form. The
 * finally block stops the loop within twenty seconds before the temp folder is removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cache.InMemory;
using Cache.Interfaces;
using CommonModule.Interfaces.MK;
using ManagedApp.BuiderExt;
using MessageBroker.Interfaces;
using MessageBroker.Messages.Dto.MK;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging.Abstractions;
using NUnit.Framework;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.Interfaces.SupModel.Impl;
using StreamProvider.Abstraction;
using Topics = MessageBroker.Interfaces.Config.TopicsName;

namespace ModuleSystem.Tests
{
    /// <summary>
    /// The MK adapter module (058) started by its AppBuilder on the module system's container, checking documents
    /// through MK-Online (the stand-in server); the host hands in the local cache.
    /// </summary>
    public class MkAdapterTests
    {
        [Test]
        public void ValidationRequestFromTheTopicIsCheckedAndItsResultCachedUnderTheRequestId()
        {
            // A new folder for each run keeps the reference and statistics files of repeated runs
            // apart.
            var root = Path.Combine(Path.GetTempPath(), "mkadapter-" + Guid.NewGuid());
            using var server = new MkOnlineServer.MkOnlineServer();
            // Statistics work is turned off, and ServiceConnectionAddress is the local server,
            // which counts the batches it checks.
            var settings = new TestAppSettings
            {
                PathToRootRefDir = root, PathToStatFolder = Path.Combine(root, "Stat"), ServiceSendUri = "http://127.0.0.1:9/",
                NeedOperateWithStat = false, ServiceConnectionAddress = server.Uri.ToString()
            };
            var cache = new InMemoryLocalCacheProvider(new MemoryCache(new MemoryCacheOptions()), NullLogger<InMemoryLocalCacheProvider>.Instance);
            // The cache is added after InitTransportAbstr, so the module and the test share this
            // one instance and the test can poll it directly.
            var services = ModuleServices.Build(root, settings).InitTransportAbstr().AddSingleton<ILocalCacheProvider>(cache);
            var module = MKAdapter.Service.AppBuilder.Build(services, settings);
            var broker = services.Resolve<IMessageBroker>();
            // Adding the XML to the stream provider yields the id that goes into
            // Document.IdDocument below.
            var document = services.Resolve<IStreamProvider>().Add(new MemoryStream(Encoding.UTF8.GetBytes(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><Файл ИдФайл=\"NO_TEST_1\"><Документ КНД=\"1151001\"/></Файл>")));
            var request = new ValidateRequest
            {
                RequestId = Guid.NewGuid(),
                OperationType = FcOperationType.Validate,
                AuthParams = new List<MkAuthParams> { new MkAuthParams { Login = "box@mail", Password = "secret" } },
                DocsToValidates = new List<DocToValidate> { new DocToValidate { DocInfo = new Document { FileName = "NO_TEST_1.xml", IsMain = true, IdDocument = document } } }
            };
            using var cts = new CancellationTokenSource();
            // LongRunning gives the blocking loop its own thread instead of a pool thread.
            var run = Task.Factory.StartNew(() => module.Run(cts.Token), TaskCreationOptions.LongRunning);
            try
            {
                // Sent with retries because the broker refuses the topic until the module's loop
                // has subscribed to it.
                MessageBrokerTests.SendWhenSubscribed(broker, Topics.MkValidateTopicName, request);

                // Polls for up to 60 seconds, which covers module start-up and the server round
                // trip.
                var result = cache.GetFromCacheWithRetryInTime<IValidateResult>(request.RequestId.ToString(), TimeSpan.FromSeconds(60));

                Assert.AreEqual(request.RequestId, result.RequestId);
                Assert.IsTrue(result.IsValidateSuccess, result.ErrorText);
                StringAssert.Contains("1151001", result.MkResult);
                // A count of exactly one shows that the single-document request reached the server
                // as one batch.
                Assert.AreEqual(1, server.BatchesChecked);
            }
            finally
            {
                // Both stop signals are sent: the close message ends a Receive that is still
                // waiting, and the cancelled token ends the loop.
                broker.SendCloseAll();
                cts.Cancel();
                Assert.IsTrue(run.Wait(TimeSpan.FromSeconds(20)));
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }
    }
}
