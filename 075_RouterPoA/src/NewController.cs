/*
 * Creates electronic power-of-attorney records, opens them in an editor and creates new records
 * based on existing ones. Create deserializes a JSON declaration from the message body and has
 * IPoACreation prepare the document data. It renders that data through the format provider for
 * Ver502POA, looks up the box name by the representative's INN and inserts an ElectronPoA row with
 * status Created. The editor and based-on routes delegate to their services and only shape the
 * response. Every route runs inside the error processor's wrapper, so exceptions thrown here reach
 * the registered error handlers.
 */
using System;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Helper.Static.Common.Serialization;
using Helper.Static.Common.Stream;
using Microsoft.AspNetCore.Mvc;
using PoA.Common;
using PoA.Common.BaseTypes.Enums;
using PoA.Common.BaseTypes.Exceptions;
using PoA.Interface.Operations;
using PoA.Interface.StorageAdapter;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.PoA.Models.Request;
using Router.PoA.Models.Response;
using Router.Shared;
using Router.Shared.Attributes;
using Router.Shared.Support.WebView;

namespace Router.PoA
{
    [TxRoute("api/poa")]
    public class NewController : RouteHandlerBase
    {

        /// <summary>
        /// Supplies the format provider that renders prepared document data into the bytes stored
        /// in FileXml.
        /// </summary>
        private readonly IFormatProviderFactory _formatProviderFactory;
        private readonly IPoACreation _poACreation;
        private readonly IPoAEditorPrepared _poAEditorPrepared;
        private readonly IBasedOnCreator _basedOnCreator;
        private readonly IHandleErrorProcessor _poAErrorHandler;
        private readonly Db.Interfaces.MainDb.Repo.Common.IBoxesRepo _boxesRepo;
        private readonly Db.Interfaces.PoADb.Repo.IElectronPoARepo _electronPoARepo;

        public NewController(
            IPoAEditorPrepared poAEditorPrepared,
            IFormatProviderFactory poAMapper,
            IPoACreation poACreation,
            IBasedOnCreator basedOnCreator,
            IHandleErrorProcessor poAErrorHandler,
            Db.Interfaces.MainDb.Repo.Common.IBoxesRepo boxesRepo,
            Db.Interfaces.PoADb.Repo.IElectronPoARepo electronPoARepo)
        {
            _poAEditorPrepared = poAEditorPrepared;
            _formatProviderFactory = poAMapper;
            _poACreation = poACreation;
            _basedOnCreator = basedOnCreator;
            _poAErrorHandler = poAErrorHandler;
            _boxesRepo = boxesRepo;
            _electronPoARepo = electronPoARepo;
        }

        [TxRoute("create")]
        public async Task<IHandlerResult> Create([FromBody] RouteMessage message)
        {
            return await _poAErrorHandler.ProcessErrorAsync(
                OperationPartDesc.PoACreate,
                async () =>
                    {
                        // A null or empty body stops creation before any deserialization;
                        // ArgumentNullException is not one of PoAErrorHandler's cases, so that
                        // handler returns null for it.
                        if (string.IsNullOrEmpty(message.Body))
                        {
                            throw new ArgumentNullException(nameof(message.Body));
                        }

                        var model = JsonSerializerHelper.JsonDeserialize<NewPoADeclaration>(message.Body);
                        // A null result from deserialization is rejected before any preparation or
                        // database work.
                        if (model == null)
                        {
                            throw new InvalidOperationException(nameof(model));
                        }

                        // The prepared data supplies the Id, dates, parties and file name used for
                        // the row inserted below.
                        var preparedToMapDoc = await _poACreation.PreparedPoADate(model);

                        // The XML is the electronic PoA (ON_DOVEL 5.01). The stream stays open until the
                        // handler ends, so its bytes can still be copied into FileXml.
                        await using var mappedObject = _formatProviderFactory.LoadProvider(FormatVersion.Ver502POA)
                                                                             .GetDocInfo(preparedToMapDoc);

                        // The box is found by the representative's (To) INN, not the principal's.
                        var boxName = await _boxesRepo.SelectFirstWhereInn(preparedToMapDoc.To.OrgInn);
                        // Guid.Parse throws if the prepared Id is not a valid GUID, and BeginDate
                        // and ExpireDate are nullable, so .Value throws if either is missing. New
                        // rows always get department Center and status Created.
                        await _electronPoARepo.InsertAsync(
                            new Db.Interfaces.Entities.DoverDb.ElectronPoA
                                {
                                    Id = Guid.Parse(preparedToMapDoc.Id),
                                    BeginDate = preparedToMapDoc.BeginDate.Value,
                                    BoxName = boxName,
                                    DateOfAdd = DateTime.Now,
                                    Department = DepartmentsType.Center,
                                    ExpireDate = preparedToMapDoc.ExpireDate.Value,
                                    FileXml = mappedObject.GetBytesFromStream(),
                                    Number = preparedToMapDoc.Number,
                                    PrincipalInn = preparedToMapDoc.From.OrgInn,
                                    PrincipalName = preparedToMapDoc.From.OrgName,
                                    PrincipalKpp = preparedToMapDoc.From.OrgKpp,
                                    RepresentativeInn = preparedToMapDoc.To.OrgInn,
                                    RepresentativeName = preparedToMapDoc.To.OrgName,
                                    RepresentativeKpp = preparedToMapDoc.To.OrgKpp,
                                    FileName = preparedToMapDoc.FileName,
                                    Status = PoAStatus.Created
                                });

                        // The same id parsed for the row is returned so the caller can address the
                        // new record in later id-based routes.
                        var result = new NewPoaResult
                                         {
                                             Id = Guid.Parse(preparedToMapDoc.Id)
                                         };

                        return OkResult(result);
                    });
        }


        [TxRoute("generateEditorUrl")]
        public async Task<IHandlerResult> GenerateEditorUrl(Guid id)
        {
            return await _poAErrorHandler.ProcessErrorAsync(
                OperationPartDesc.PoAEditorOpen,
                async () =>
                    {
                        // The editor service builds the page address for the record, and the
                        // address is returned under the name scriptUrl.
                        var page = await _poAEditorPrepared.PrepareEditorUrl(id);

                        var result = new
                                         {
                                             scriptUrl = page
                                         };

                        return OkResult(result);
                    });
        }

        /// <summary>
        /// id may be a GUID or another string identifier; each form is passed to its own
        /// CreateNewElectronPoa overload.
        /// </summary>
        [TxRoute("createBasedOn")]
        public async Task<IHandlerResult> GenerateBasedOn(string id)
        {
            return await _poAErrorHandler.ProcessErrorAsync(
                OperationPartDesc.PoABasedOnCreate,
                async () =>
                    {
                        try
                        {
                            Guid guidId;
                            // A parsable GUID selects the Guid overload and anything else the
                            // string overload. Both branches build the same anonymous type, so the
                            // conditional compiles, and the response holds the new record's id.
                            var result = Guid.TryParse(id, out guidId) ?
                                             new { id = await _basedOnCreator.CreateNewElectronPoa(guidId) } :
                                             new { id = await _basedOnCreator.CreateNewElectronPoa(id) };

                            return OkResult(result);
                        }
                        catch (BoxNameNotFoundException ex)
                        {
                            // BoxNameNotFoundException is turned into a bad request with its own
                            // message here, since PoAErrorHandler has no case for it.
                            return BadRequestResult(ex.Message);
                        }
                    });

        }
    }
}
