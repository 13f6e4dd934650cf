using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Common.Interfaces.Interfaces;
using Config.Interfaces;
using DocumentSenderService.Interfaces;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using MK.Interface;
using MK.Interface.Models;
using MK.Interface.Models.Enums;
using MK.Interface.Models.Impl;
using MK.Interface.Models.Result;
using SenderIdentification.Interfaces.Models;

namespace WebModuleHost
{
    /// <summary>
    /// Stands in for the host's desktop format checker (MK), which is not on this machine: extraction goes to MK-Online
    /// (as the host's test application does), every other check answers that there is no desktop checker.
    /// </summary>
    internal sealed class HostMk : IMkProvider
    {
        private readonly IMkOnline _online;

        public HostMk(IMkOnline online) => _online = online;

        public MkType TypeOf => MkType.Desktop;
        public bool IsMkInit => true;
        public Task Init() => Task.CompletedTask;
        public Task<IResult> Extract(IDocumentBatch documentBatch) => _online.Extract(documentBatch);
        public Task<IResult> Validate(IDocumentBatch documentBatch) => None();
        public Task<IResult> ExtractWithValidate(IDocumentBatch documentBatch) => None();
        public Task<IResult> GetDocCircInfo(string fileName) => None();
        public Task<IResult> Visualize(IDocumentBatch documentBatch, IVisualizationParams visualizationParams) => None();
        private static Task<IResult> None() => Task.FromResult(Result.BadResult("No desktop checker on this machine"));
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
