using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.Config;
using DbAbstr.Interfaces;
using FileProvider.Interfaces;
using Helper.Static.Serialization;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Config;
using MessageBroker.Messages;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.TransInfo;

namespace ManagedAppHost
{
    /// <summary>
    /// The host's part of the module system (119_ManagedApp): it starts the system, hands it one incoming container
    /// (unpack topic) or one transaction build request (transaction-build topic), prints what arrives on the result
    /// topic and the rows stored for its document flow, and stops the system.
    /// </summary>
    internal static class Program
    {
        private static readonly TimeSpan ResultTimeout = TimeSpan.FromMinutes(2);

        private static int Main(string[] args)
        {
            if (args.Length < 5 || (args[3] != "unpack" && args[3] != "build"))
            {
                Console.Error.WriteLine("usage: ManagedAppHost <root> <temp> <db> unpack <container>\n" +
                                        "       ManagedAppHost <root> <temp> <db> build <request.json> [<source document>...]");
                return 2;
            }

            var builder = new ManagedApp.AppBuilder(new HostSettings(args[0], args[1], args[2]));
            var app = builder.Build();
            var broker = builder.Services.Resolve<IMessageBroker>();
            var files = builder.Services.Resolve<IFileProvider>();
            var onResult = Task.Factory.StartNew(() => broker.Receive(TopicsName.ResultTopicName), TaskCreationOptions.LongRunning);
            var cts = new CancellationTokenSource();
            var run = new Thread(() => app.Run(cts.Token));
            run.Start();
            try
            {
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
                cts.Cancel();
                run.Join();
            }
        }

        private static TransInfo Incoming(IFileProvider files, string container) => new TransInfo
        {
            StrategyName = StrategyNameConfig.InputTransWithShowUser,
            InputContainerInfo = new InputContainerInfo
            {
                DepartamentName = DepartmentType.Fss, NameOfContainer = Path.GetFileName(container),
                ContainerSavedInfo = Store(files, container)
            }
        };

        /// <summary>
        /// The request as the transaction builder module reads it; the given files become the sources of its
        /// documents in turn.
        /// </summary>
        private static TransBuildInfo BuildRequest(IFileProvider files, string request, IEnumerable<string> sources)
        {
            var buildInfo = File.ReadAllText(request).JsonDeserialize<TransBuildInfo>();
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
            db.GetFssStorageOperator.TryFindAndOperateWith(docFlowId, fss =>
                Console.WriteLine($"fss: cid {fss.Cid}, {fss.Typedoc} ({fss.Circuit}), rns {fss.Rns}, {fss.Description}, " +
                                  $"file {fss.Filename}, transactions {fss.TransStatus}"));
        }
    }
}
