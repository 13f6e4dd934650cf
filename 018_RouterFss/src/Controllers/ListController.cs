/*
 * Handles the FSS list routes. They create or rename a natural person by SNILS, set a docflow's
 * sick-leave number or SNILS, and return a group's child docflows. Each action reads the
 * RouteMessage body with Newtonsoft, checks it and runs inside ErrorProcessor.ProcessErrorAsync.
 * Setting either the number or the SNILS calls UpdateGroupGuid before saving. A docflow that then
 * has both values takes the GroupGuid of a stored docflow with the same pair in the same box.
 * GetChildren takes a GroupGuid and asks the children collector for that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Controller.Shared;
using Controller.Shared.Infrastructure;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.PoADb.Repo;
using Fss.Services.Models;
using Fss.Services.Interfaces;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Router.Fss.Models;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;
using Router.Shared.Support.WebView;
using Services.Shared.Interfaces;

namespace Router.Fss.Controllers
{
    [TxRoute("api/fss")]
    public class ListController : ListControllerBase<FssDocFlow, FssDocFlowItem>
    {
        /// <summary>
        /// These four dependencies serve only the actions below. The other three constructor
        /// arguments go to the base, which also supplies the DocFlowCollector and ErrorProcessor
        /// members used here.
        /// </summary>
        private readonly IDocFlowsRepo<FssDocFlow> _docFlowsRepo;
        private readonly IDocFlowResponseRepo<FssResponse> _responseRepo;
        private readonly INaturalPersonRepo _personRepo;
        private readonly IChildrenDocFlowCollector<FssDocFlow> _childrenCollector;

        public ListController(IHandleErrorProcessor errorProcessor,
                              IGroupCollector<FssDocFlow> groupCollector,
                              IDocFlowListCollector<FssDocFlow, FssDocFlowItem> docFlowCollector,
                              IDocFlowsRepo<FssDocFlow> docFlowsRepo,
                              INaturalPersonRepo personRepo,
                              IChildrenDocFlowCollector<FssDocFlow> childrenCollector,
                              IDocFlowResponseRepo<FssResponse> responseRepo) 
            : base(errorProcessor, groupCollector, docFlowCollector)
        {
            _docFlowsRepo = docFlowsRepo;
            _personRepo = personRepo;
            _childrenCollector = childrenCollector;
            _responseRepo = responseRepo;
        }

        [TxRoute("person")]
        public async Task<IHandlerResult> SetPerson([FromBody] RouteMessage message)
        {
            // Anything thrown inside the lambda goes through ProcessErrorAsync. Validation
            // failures return BadRequestResult with a message.
            return await ErrorProcessor.ProcessErrorAsync(OperationDesc.DocFlowsChildren, async () =>
            {
                // Newtonsoft ignores the JsonPropertyName attributes on the model but matches keys
                // case-insensitively, so "snils" binds to Snils. A body holding the JSON literal
                // null yields null and is rejected below.
                var sickLeave = JsonConvert.DeserializeObject<SickLeavePersonModel>(message.Body);

                if (sickLeave == null)
                {
                    return BadRequestResult("Произошла ошибка при установке ФИО");
                }
                
                // SNILS, last name and first name are required and are checked in that order, so
                // only the first missing one is reported. The patronymic may be null.
                if (string.IsNullOrEmpty(sickLeave.Snils))
                {
                    return BadRequestResult("Передан пустой СНИЛС!");
                }

                if (string.IsNullOrEmpty(sickLeave.LastName))
                {
                    return BadRequestResult("Передана пустая фамилия");
                }

                if (string.IsNullOrEmpty(sickLeave.FirstName))
                {
                    return BadRequestResult("Передано пустое имя");
                }

                // Names are cut to at most 60 characters. A 75-character last name keeps its first
                // 60, and a 10-character one stays whole. A null patronymic stays null through the
                // ?. range.
                var lastName = sickLeave.LastName[..Math.Min(sickLeave.LastName.Length, 60)];
                var firstName = sickLeave.FirstName[..Math.Min(sickLeave.FirstName.Length, 60)];
                var patronymic = sickLeave.Patronymic?[..Math.Min(sickLeave.Patronymic.Length, 60)];
                // The person is matched by SNILS alone. When a match is found, only the three name
                // fields are overwritten and its other columns keep their values.
                var person = await _personRepo.SelectBySnils(sickLeave.Snils);

                if (person == null)
                {
                    // A new row gets its id from a fresh GUID with the dashes turned into
                    // underscores and the text upper-cased, so "a1b2c3d4-..." becomes
                    // "A1B2C3D4_...". Employee is set to 1.
                    await _personRepo.InsertAsync(new NaturalPerson
                    {
                        Id = Guid.NewGuid().ToString().Replace("-","_").ToUpper(),
                        Snils = sickLeave.Snils,
                        LastName = lastName,
                        FirstName = firstName,
                        Patronymic = patronymic,
                        Employee = 1
                    });
                    return OkResult();
                }

                person.LastName = lastName;
                person.FirstName = firstName;
                person.Patronymic = patronymic;

                await _personRepo.UpdateAsync(person);

                return OkResult();
            });
        }

        /// <summary>
        /// Stores the sick-leave number on the docflow whose id is DocFlowId. An unknown id returns
        /// a bad request and nothing is created.
        /// </summary>
        [TxRoute("sickLeave")]
        public async Task<IHandlerResult> SetSickLeave([FromBody] RouteMessage message)
        {
            return await ErrorProcessor.ProcessErrorAsync(OperationDesc.DocFlowSickLeave, async () =>
            {
                var sickLeave = JsonConvert.DeserializeObject<SickLeaveNumberModel>(message.Body);

                if (sickLeave == null)
                {
                    return BadRequestResult("Произошла ошибка при установке больничного");
                }

                if (string.IsNullOrEmpty(sickLeave.Value))
                {
                    return BadRequestResult("Передан пустой больничный!");
                }

                var docFlow = await _docFlowsRepo.GetFirstWhereAsync(x => x.Id == sickLeave.DocFlowId);

                if (docFlow == null)
                {
                    return BadRequestResult("ЭДО не найдено!");
                }

                docFlow.SickLeaveNumber = sickLeave.Value;

                // Runs before UpdateAsync so that a GroupGuid derived from the new number is saved
                // in the same update. If the SNILS is still empty, the GroupGuid is left as it
                // was.
                await UpdateGroupGuid(docFlow);
                
                await _docFlowsRepo.UpdateAsync(docFlow);

                return OkResult();
            });
        }

        /// <summary>
        /// Follows the same flow as SetSickLeave but sets PersonSnils. Whichever of the SNILS and
        /// the number is set last triggers the group lookup, because only then are both present.
        /// </summary>
        [TxRoute("snils")]
        public async Task<IHandlerResult> SetSnils([FromBody] RouteMessage message)
        {
            return await ErrorProcessor.ProcessErrorAsync(OperationDesc.DocFlowSnils, async () =>
            {
                var snilsModel = JsonConvert.DeserializeObject<SickLeaveSnilsModel>(message.Body);

                if (snilsModel == null)
                {
                    return BadRequestResult("Произошла ошибка при установке СНИЛС");
                }

                if (string.IsNullOrEmpty(snilsModel.Value))
                {
                    return BadRequestResult("Передан пустой СНИЛС!");
                }
                
                var docFlow = await _docFlowsRepo.GetFirstWhereAsync(x => x.Id == snilsModel.DocFlowId);

                if (docFlow == null)
                {
                    return BadRequestResult("ЭДО не найдено!");
                }

                docFlow.PersonSnils = snilsModel.Value;

                await UpdateGroupGuid(docFlow);

                await _docFlowsRepo.UpdateAsync(docFlow);

                return OkResult();
            });
        }

        /// <summary>
        /// Returns the group's child docflows as list items. A null model or an empty group returns
        /// OkResult with no payload rather than an empty list.
        /// </summary>
        [TxRoute("children")]
        public async Task<IHandlerResult> GetChildren([FromBody] RouteMessage message)
        {
            return await ErrorProcessor.ProcessErrorAsync(OperationDesc.DocFlowsChildren, async () =>
            {
                var model = JsonConvert.DeserializeObject<FssGroupGuidModel>(message.Body);

                if (model == null)
                {
                    return OkResult();
                }

                var children = await _childrenCollector.GetChildren(model.GroupGuid);

                if(!children.Any())
                    return OkResult();

                var responses = new List<FssResponse>();
                // Only notification docflows whose main document is RequestCheckData are looked up
                // for responses. Other children never receive AnswerTill here.
                var docFlowResponses = children
                    .Where(x => x.DocFlowType == (int)ZalneTro.Departments.FSS.DocFlow.DocFlowType.Notification &&
                                x.MainDocumentType == (int)ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType.RequestCheckData)
                    .Select(x => x.DocFlowId).ToList();

                if (docFlowResponses.Any())
                {
                    // A single query loads every Created response for those ids. When no child
                    // qualifies, the query is skipped and responses stays empty.
                    responses = await _responseRepo.DbSet
                        .Where(x => docFlowResponses.Contains(x.DocFlowId) &&
                                    x.State == Db.Interfaces.Entities.MainDb.DocFlows.DocFlowResponseState.Created)
                        .ToListAsync();
                }

                var result = new List<FssDocFlowItem>();
                
                // Children are converted one at a time, each call awaited, and added in the
                // collector's order.
                foreach (var docFlow in children)
                {
                    var item = await DocFlowCollector.Convert(docFlow);
                    result.Add(item);

                    if (responses.Any())
                    {
                        // If a docflow has several Created responses, the first in the loaded list
                        // sets AnswerTill to its ExpireDate. Items without a response keep
                        // whatever Convert gave them.
                        var response = responses.FirstOrDefault(x => x.DocFlowId == item.DocFlowId);

                        if (response != null)
                        {
                            item.AnswerTill = response.ExpireDate;
                        }
                    }
                }

                return OkResult(result);
            });
        }

        /// <summary>
        /// Sets docFlow.GroupGuid in memory only; the callers save it. Example: SNILS 123, number
        /// 456, box A, with a stored docflow holding the same three values, copies that docflow's
        /// GroupGuid. With no match, a new 32-hex-digit GUID without dashes is assigned.
        /// </summary>
        private async Task UpdateGroupGuid(FssDocFlow docFlow)
        {
            if (string.IsNullOrEmpty(docFlow.PersonSnils) || string.IsNullOrEmpty(docFlow.SickLeaveNumber))
            {
                return;
            }

            // A match needs equal SNILS, sick-leave number and BoxName, and the first row found
            // wins. The query reads the database, so it can return this same docflow if its pair
            // was already saved.
            var parent = await _docFlowsRepo.GetFirstWhereAsync(x => x.PersonSnils == docFlow.PersonSnils &&
                x.SickLeaveNumber == docFlow.SickLeaveNumber &&
                x.BoxName == docFlow.BoxName);

            if (parent == null)
            {
                //если мы не нашли родительское эдо, причины которых могут быть разными,
                //задаём groupGuid независимо для каждого нового эдо
                docFlow.GroupGuid = $"{Guid.NewGuid():N}";
                return;
            }

            docFlow.GroupGuid = parent.GroupGuid;
        }
    }
}
