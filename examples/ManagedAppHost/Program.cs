using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cache.InMemory;
using Cache.Interfaces;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.Config;
using CommonModule.Interfaces.MK;
using DbAbstr.Interfaces;
using DbAbstr.Interfaces.Exception;
using FileProvider.Interfaces;
using FssXmlDecl;
using Helper.Static.Serialization;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Config;
using MessageBroker.Messages;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.MK;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.TransInfo;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging.Abstractions;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.Interfaces.SupModel.Impl;
using StatService.Interfaces;
using StreamProvider.Abstraction;

namespace ManagedAppHost
{
    /// <summary>
    /// The host's part of the module system (119_ManagedApp): it starts the statistics and MK-Online stand-ins, starts
    /// the system and the MK adapter module (058) beside it, hands it one incoming container (unpack topic, with the
    /// strategy the host picks for it), one transaction build request (transaction-build topic) or one document to check
    /// (MK topic), prints what comes back and the rows stored for its document flow, stops the system and prints what
    /// the statistics stand-in got.
    /// </summary>
    internal static class Program
    {
        private static readonly TimeSpan ResultTimeout = TimeSpan.FromMinutes(2);

        private static int Main(string[] args)
        {
            if (args.Length < 5 || (args[3] != "unpack" && args[3] != "build" && args[3] != "mk"))
            {
                Console.Error.WriteLine("usage: ManagedAppHost <root> <temp> <db> unpack <container>\n" +
                                        "       ManagedAppHost <root> <temp> <db> build <request.json> [<source document>...]\n" +
                                        "       ManagedAppHost <root> <temp> <db> mk <document>");
                return 2;
            }

            using var stat = new StatReceiver.StatReceiver();
            using var mkOnline = new MkOnlineServer.MkOnlineServer();
            var settings = new HostSettings(args[0], args[1], args[2], stat.Uri.ToString(), mkOnline.Uri.ToString());
            var builder = new ManagedApp.AppBuilder(settings);
            var app = builder.Build();
            // 058 is no module of 119: the host builds it on the system's container (which holds the temp-folder
            // operator by now) and hands in the cache that it reads the results from.
            var cache = new InMemoryLocalCacheProvider(new MemoryCache(new MemoryCacheOptions()), NullLogger<InMemoryLocalCacheProvider>.Instance);
            var mk = MKAdapter.Service.AppBuilder.Build(builder.Services.AddSingleton<ILocalCacheProvider>(cache), settings);
            var broker = builder.Services.Resolve<IMessageBroker>();
            var files = builder.Services.Resolve<IFileProvider>();
            var onResult = Task.Factory.StartNew(() => broker.Receive(TopicsName.ResultTopicName), TaskCreationOptions.LongRunning);
            var cts = new CancellationTokenSource();
            var run = new Thread(() => app.Run(cts.Token));
            var runMk = new Thread(() => mk.Run(cts.Token));
            run.Start();
            runMk.Start();
            try
            {
                if (args[3] == "mk")
                {
                    Console.WriteLine(Check(builder.Services.Resolve<IStreamProvider>(), broker, cache, args[4]));
                    return 0;
                }
                if (args[3] == "unpack")
                    Send(broker, TopicsName.UnpackTopicName, Incoming(files, args[4]));
                else
                    Send(broker, TopicsName.TransBuilderTopicName, BuildRequest(files, args[4], args.Skip(5)));

                if (!onResult.Wait(ResultTimeout))
                {
                    Console.Error.WriteLine("Nothing arrived on the result topic.");
                    return 1;
                }
                Console.WriteLine(onResult.Result);
                PrintStoredRows(builder.Services.Resolve<IDbOperation>(), onResult.Result);
                return 0;
            }
            finally
            {
                // The statistics pass that 119 schedules half an hour after its start, run once before the host stops it.
                builder.Services.Resolve<IStatCommonOperator>().CollectAllStat();
                cts.Cancel();
                run.Join();
                runMk.Join();
                foreach (var file in stat.Files)
                    Console.WriteLine($"statistics received: {file.Version}, " +
                                      string.Join(", ", file.Items.Select(i => $"{i.Name} ({i.Content?.Length ?? i.Value.Length} bytes)")));
                if (stat.Files.Count == 0)
                    Console.WriteLine($"statistics received: none (no file of an earlier day in {settings.PathToStatFolder})");
            }
        }

        private static TransInfo Incoming(IFileProvider files, string container) => new TransInfo
        {
            StrategyName = Strategy(container),
            InputContainerInfo = new InputContainerInfo
            {
                DepartamentName = DepartmentType.Fss, NameOfContainer = Path.GetFileName(container),
                ContainerSavedInfo = Store(files, container), MsgId = $"<{Guid.NewGuid():N}@ManagedAppHost>" // the mail's id
            }
        };

        /// <summary>
        /// The host's strategy for an incoming FSS container, by the flow and transaction codes of the container's
        /// description (packageDescription.xml, which the unpack module reads them from); "" where the host has none.
        /// </summary>
        private static string Strategy(string container)
        {
            using var zip = ZipFile.OpenRead(container);
            var desc = zip.GetEntry("packageDescription.xml")?.Open().XmlDeserialize<FssXmlPackageDescription>();
            return desc == null ? "" : Strategy(Convert.ToInt32(desc.DocFlowTypeCode), Convert.ToInt32(desc.TransactionCode), false);
        }

        /// <summary>
        /// The host's FSS strategy (020_part's DetectFssStrategy): not shown to the user for an incoming container, shown
        /// for the user's next transaction that the host builds; "" where the host has none.
        /// </summary>
        private static string Strategy(int flow, int tran, bool showToUser)
        {
            switch (flow)
            {
                case 2:
                    return !showToUser && tran == 1 ? StrategyNameConfig.ErrorInputTrans : "";
                case 6:
                case 7:
                    if (!showToUser)
                        return tran >= 1 && tran <= 4 ? StrategyNameConfig.InputTransWithShowUser : "";
                    return tran == (flow == 6 ? 1 : 2) ? StrategyNameConfig.OutTransWithShowUser : "";
                case 8:
                    if (!showToUser)
                        return tran == 1 || tran == 2 ? StrategyNameConfig.InputTransWithNotShowUser : "";
                    return tran == 2 ? StrategyNameConfig.OutTransWithNotShowUser : "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// One document checked by MK-Online through 058 (its topic, then the result that it puts into the host's cache
        /// under the request id), with the user's MK-Online login, which the host holds.
        /// </summary>
        private static string Check(IStreamProvider streams, IMessageBroker broker, ILocalCacheProvider cache, string path)
        {
            var request = new ValidateRequest
            {
                RequestId = Guid.NewGuid(), OperationType = FcOperationType.Validate,
                AuthParams = new List<MkAuthParams> { new MkAuthParams { Login = "box1@mail", Password = "secret" } },
                DocsToValidates = new List<DocToValidate>
                {
                    new DocToValidate { DocInfo = new Document { FileName = Path.GetFileName(path), IsMain = true, IdDocument = streams.Add(File.OpenRead(path)) } }
                }
            };
            Send(broker, TopicsName.MkValidateTopicName, request);
            var result = cache.GetFromCacheWithRetryInTime<IValidateResult>(request.RequestId.ToString(), ResultTimeout);
            return $"MK check of {request.DocsToValidates.Single().DocInfo.FileName}: success {result.IsValidateSuccess}, " +
                   $"{result.ValidResultDesc}, error [{result.ErrorText}]\n{result.MkResult}";
        }

        /// <summary>
        /// The request as the transaction builder module reads it, with the host's strategy where it names none; the
        /// given files become the sources of its documents in turn.
        /// </summary>
        private static TransBuildInfo BuildRequest(IFileProvider files, string request, IEnumerable<string> sources)
        {
            var buildInfo = File.ReadAllText(request).JsonDeserialize<TransBuildInfo>();
            if (string.IsNullOrEmpty(buildInfo.StrategyName))
                buildInfo.StrategyName = Strategy(buildInfo.DocflowType, buildInfo.TransTypeForCreate, true);
            foreach (var (doc, source) in buildInfo.DocsTypeForCreate.Cast<DocsTypeForCreate>().Zip(sources))
                doc.SourceContentInfo = Store(files, source);
            return buildInfo;
        }

        private static Content Store(IFileProvider files, string path)
        {
            var content = new Content
            {
                InternalDocId = Guid.NewGuid(), FileExtention = Path.GetExtension(path), OriginalFileName = Path.GetFileName(path)
            };
            files.SaveDocToStorage(content, path);
            return content;
        }

        /// <summary>
        /// The in-memory broker takes a message for a topic only once a module listens on it.
        /// </summary>
        private static void Send<T>(IMessageBroker broker, string topic, T msg) where T : MessageBase<T>
        {
            for (var attempt = 0; ; attempt++)
                try
                {
                    broker.Send(topic, msg);
                    return;
                }
                catch (Exception) when (attempt < 1000)
                {
                    Thread.Sleep(10);
                }
        }

        private static void PrintStoredRows(IDbOperation db, string result)
        {
            var docFlowId = result.JsonDeserialize<TransInfo>().PackageDesc?.DocFlowId ?? result.JsonDeserialize<TransBuildResult>().DocFlowId;
            if (docFlowId == null)
                return;
            foreach (var row in db.GetDocFlowTranOperator.GetByParam(docFlowId))
                Console.WriteLine($"doc_flow_transactions: cid {row.Cid}, {row.DepType}, doc flow type {row.DocFlowType}, " +
                                  $"transaction type {row.TransType}, state {row.TransStatus}, message {row.MsgId}");
            try
            {
                db.GetFssStorageOperator.TryFindAndOperateWith(docFlowId, fss =>
                    Console.WriteLine($"fss: cid {fss.Cid}, {fss.Typedoc} ({fss.Circuit}), rns {fss.Rns}, {fss.Description}, " +
                                      $"file {fss.Filename}, transactions {fss.TransStatus}"));
            }
            catch (EntryNotFoundException)
            {
                // A flow not shown to the user (flow 8) keeps no fss row.
            }
        }
    }
}
