using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Linq;
using Common.Interfaces.Enums;
using Common.Interfaces.Interfaces;
using Config.Interfaces;
using DocumentSenderService.Interfaces;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using MK.Interface;
using MK.Interface.Models;
using MK.Interface.Models.Enums;
using MK.Interface.Models.Impl;
using MK.Interface.Models.Impl.VisualizationParams;
using MK.Interface.Models.Result;
using SenderIdentification.Interfaces.Models;
using StreamProvider.Abstraction;

namespace WebModuleHost
{
    /// <summary>
    /// Stands in for the host's desktop format checker (MK), which is not on this machine: extraction goes to MK-Online
    /// (as the host's test application does); Visualize stands in for its renderer of documents (print forms): it writes
    /// the batch's documents as one plain HTML page (an XML document's elements, attributes and values as indented text
    /// lines, any other document as its text) into the temp folder and answers its path as the renderer's result; every
    /// other check answers that there is no desktop checker.
    /// </summary>
    internal sealed class HostMk : IMkProvider
    {
        private readonly IMkOnline _online;
        private readonly IStreamProvider _streams;
        private readonly string _temp;

        public HostMk(IMkOnline online, IStreamProvider streams, IWebAppConfig config) =>
            (_online, _streams, _temp) = (online, streams, Directory.CreateDirectory(config.FoldersSettings.PathToTempFolder).FullName);

        public MkType TypeOf => MkType.Desktop;
        public bool IsMkInit => true;
        public Task Init() => Task.CompletedTask;
        public Task<IResult> Extract(IDocumentBatch documentBatch) => _online.Extract(documentBatch);
        public Task<IResult> Validate(IDocumentBatch documentBatch) => None();
        public Task<IResult> ExtractWithValidate(IDocumentBatch documentBatch) => None();
        public Task<IResult> GetDocCircInfo(string fileName) => None();
        private static Task<IResult> None() => Task.FromResult(Result.BadResult("No desktop checker on this machine"));

        public Task<IResult> Visualize(IDocumentBatch documentBatch, IVisualizationParams visualizationParams)
        {
            var page = new StringBuilder("<html><head><meta charset=\"utf-8\"/></head><body>");
            foreach (var document in documentBatch.DocsToValidate)
            {
                var content = _streams.Get(document.IdDocument);
                content.Position = 0;
                string text;
                try
                {
                    text = string.Join("\n", Lines(XDocument.Load(content).Root, 0));
                }
                catch (System.Xml.XmlException)
                {
                    // Not XML: the document's text as it is.
                    content.Position = 0;
                    text = new StreamReader(content, leaveOpen: true).ReadToEnd();
                }

                content.Position = 0;
                page.Append($"<h3>{WebUtility.HtmlEncode(document.FileName)}</h3><pre>{WebUtility.HtmlEncode(text)}</pre>");
            }

            var path = Path.Combine(_temp, $"vis_{Guid.NewGuid():N}.html");
            File.WriteAllText(path, page + "</body></html>");
            return Task.FromResult<IResult>(new Result
            {
                IsValidSuccess = true, ValidResultDesc = ValidResultSrc.OriginalData,
                MkResult = JsonSerializer.Serialize(new VisualizationResult { ResultPath = path, VisualizerName = nameof(HostMk) })
            });
        }

        private static IEnumerable<string> Lines(XElement element, int depth) =>
            new[] { new string(' ', depth * 2) + element.Name.LocalName + string.Concat(element.Attributes().Select(q => $" {q.Name.LocalName}=\"{q.Value}\""))
                    + (element.HasElements ? "" : ": " + element.Value) }
                .Concat(element.Elements().SelectMany(q => Lines(q, depth + 1)));
    }

    /// <summary>
    /// Stands in for the host's transport to the operator: writes what it is given into the Outbox folder under the root
    /// folder and answers a new doc-flow id for a sent power of attorney.
    /// </summary>
    internal sealed class OutboxSender : IDocumentSenderService
    {
        private readonly string _outbox;

        public OutboxSender(IWebAppConfig config) =>
            _outbox = Directory.CreateDirectory(Path.Combine(config.FoldersSettings.PathToRootRefDir, "Outbox")).FullName;

        public string SendDocumentGetDocFlowId(string idElectronPoa, DepartmentsType department, IInfoForSend senderOrgInfo)
        {
            var docFlowId = Guid.NewGuid().ToString();
            File.WriteAllText(Path.Combine(_outbox, docFlowId + ".json"),
                JsonSerializer.Serialize(new { idElectronPoa, department = department.ToString(), sender = (object)senderOrgInfo }));
            return docFlowId;
        }

        public void SendFssResponse(string containerPath, string headers, string boxname)
        {
            var target = Path.Combine(_outbox, Path.GetFileName(containerPath));
            File.Copy(containerPath, target, true);
            File.WriteAllText(target + ".headers", boxname + "\n" + headers);
        }
    }

    /// <summary>
    /// Stands in for the host's holder of the web view's state: keeps the last state and writes errors to the console.
    /// </summary>
    internal sealed class WebViewState : IWebViewStateService
    {
        public bool IsStateSet { get; private set; }
        public ViewState State { get; private set; }

        public void SetState(ViewState state) => (State, IsStateSet) = (state, true);
        public void AppendError(string ex) => Console.Error.WriteLine(ex);
        public void AppendProcessFiledError(string error) => Console.Error.WriteLine(error);
    }

    /// <summary>
    /// Stands in for the host's dialog in which the user chooses a certificate: takes the first one.
    /// </summary>
    internal sealed class FirstCertificate : ICertificateChooseService
    {
        public string ChooseThumbprint(ICollection<string> thumbprints, string boxName, string data) => thumbprints.FirstOrDefault();
    }
}
