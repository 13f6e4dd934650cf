/*
 * Serves the FSS requirements window. It lists the distinct RNS values of open "eln" directions
 * for the box name held in the key-value cache, filters the SPDUL reference by name, echoes window
 * size and state back as a redirect, opens an import window by id, and turns a posted application
 * into an XML request file. Application first copies Rns and KpsFss onto the stored legal or
 * natural person. BuildApplication then fills a RequirementApplication, and BuildXml serializes it
 * through a temp file into the box's export folder. Every handler except Window runs inside the
 * error processor, which is given a description string.
 */
namespace Router.Fss.Controllers;

using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Db.Interfaces.MainDb.Repo.Directions;
using Db.Interfaces.PoADb.Repo;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ExportFolder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Models;
using Newtonsoft.Json;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;
using Router.Shared.Models;
using Router.Shared.Support.WebView;
using Services.Shared.Interfaces;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;

/// <summary>
/// Контроллер окна Фсс
/// </summary>
[TxRoute("api/fss/requirements")]
public class RequirementsWindowController : RouteHandlerBase
{
    /// <summary>
    /// All dependencies arrive through the constructor and are only read afterwards.
    /// </summary>
    private readonly IDirectionsFssRepo _directions;
    private readonly IKeyValueCache _cache;
    private readonly ISpdul _spdul;
    private readonly ILegalPersonRepo _legalPersonRepo;
    private readonly INaturalPersonRepo _naturalPersonRepo;
    private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;
    private readonly IExportFolder _exportFolder;
    private readonly ITempManager _tempManager;
    private readonly IHandleErrorProcessor _errorProcessor;

    /// <inheritdoc />
    public RequirementsWindowController(
        IDirectionsFssRepo directions,
        IKeyValueCache cache,
        ISpdul spdul,
        ILegalPersonRepo legalPersonRepo,
        INaturalPersonRepo naturalPersonRepo,
        IXmlWithCacheSerializer xmlWithCacheSerializer,
        IExportFolder exportFolder,
        ITempManager tempManager,
        IHandleErrorProcessor errorProcessor)
    {
        _directions = directions;
        _cache = cache;
        _spdul = spdul;
        _legalPersonRepo = legalPersonRepo;
        _naturalPersonRepo = naturalPersonRepo;
        _xmlWithCacheSerializer = xmlWithCacheSerializer;
        _exportFolder = exportFolder;
        _tempManager = tempManager;
        _errorProcessor = errorProcessor;
    }
    
    /// <summary>
    /// Получить РНС
    /// </summary>
    /// <returns>Задача</returns>
    [TxRoute("rns")]
    public async Task<IHandlerResult> LoadRns()
    {
        return await _errorProcessor.ProcessErrorAsync("Запрос РНС", async () =>
        {
            // The box name comes from the cache key "fss_req_boxname", and the null default turns
            // a missing entry into a 400 instead of a query with no box filter.
            var boxName = _cache.Get<string?>("fss_req_boxname", null);
            if (boxName == null)
            {
                return BadRequestResult("Не указано значение ящика");
            }
            
            // Captured once so every row is compared with the same moment; a direction whose
            // OpenTo is already past is excluded.
            var dateTimeNow = DateTime.Now;
            // Only directions of this box with a non-empty Rns and FssRegNo equal to "eln" count,
            // and Distinct lists an RNS shared by several directions once.
            var data = await _directions.DbSet
                .Where(x => x.BoxName == boxName && !string.IsNullOrEmpty(x.Rns) && x.FssRegNo == "eln" &&
                            x.OpenTo >= dateTimeNow)
                .Select(x => x.Rns)
                .Distinct()
                .ToListAsync();

            return OkResult(data);
        });
    }
    
    /// <summary>
    /// Получить код во внутреннем справочнике СПДУЛ
    /// </summary>
    [TxRoute("spdul")]
    public async Task<IHandlerResult> LoadSpdul(string searchText = null)
    {
        return await _errorProcessor.ProcessErrorAsync("Загрузка справочника spdul", async () =>
        {
            // With no search text the whole reference is returned; otherwise only entries whose
            // Name contains the text, matched case-sensitively by string.Contains.
            if (string.IsNullOrEmpty(searchText))
            {
                return OkResult(_spdul.Load());
            }

            return OkResult(_spdul.Load().Where(x => x.Name.Contains(searchText)));
        });
    }

    /// <summary>
    /// Окно
    /// </summary>
    [TxRoute("window")]
    public IHandlerResult Window([FromBody] RouteMessage message)
    {
        // An empty body is rejected before parsing, and a body that parses to null, such as the
        // JSON literal null, gets its own 400.
        if (string.IsNullOrEmpty(message.Body))
        {
            return BadRequestResult("Пустое тело");
        }

        var json = JsonConvert.DeserializeObject<WindowData>(message.Body);
        if (json == null)
        {
            return BadRequestResult("Невозможно распарсить тело запроса");
        }

        // A new WindowData copies only WindowSize and WindowState, so other fields of the posted
        // object are not passed on.
        return RedirectResult(new WindowData
        {
            WindowSize = json.WindowSize,
            WindowState = json.WindowState,
        });
    }
    
    /// <summary>
    /// Открыть окно импорта
    /// </summary>
    [TxRoute("openImportWindow")]
    public IHandlerResult Import(int id)
    {
        return _errorProcessor.ProcessError("открытии окна импорта", () =>
        {
            // The id is forwarded as given; the import window itself decides what it refers to.
            return RedirectResult(new OpenImportFss(id));
        });
    }
    
    /// <summary>
    /// Сгенерировать заявку
    /// </summary>
    [TxRoute("application")]
    public async Task<IHandlerResult> Application([FromBody] RouteMessage message)
    {
        return await _errorProcessor.ProcessErrorAsync("Загрузка справочника spdul", async () =>
        {
            if (string.IsNullOrEmpty(message.Body))
            {
                return BadRequestResult("Пустое тело вложения");
            }

            var model = JsonConvert.DeserializeObject<RequirementsApplicationModel>(message.Body);
            if (model == null)
            {
                return BadRequestResult("Невозможно распарсить запрос");
            }

            // IsLegal picks the repository here and later picks the request block in
            // BuildApplication; the person is saved only when Rns or KpsFss actually differs.
            if (model.IsLegal)
            {
                var person = await _legalPersonRepo.GetFirstWhereId(model.Id);
                if (person.Rns != model.Rns || person.KpsFss != model.KpsFss)
                {
                    person.Rns = model.Rns;
                    person.KpsFss = model.KpsFss;
                    await _legalPersonRepo.UpdateAsync(person);
                }
            }
            else
            {
                var person = await _naturalPersonRepo.SelectById(model.Id);
                if (person.Rns != model.Rns || person.KpsFss != model.KpsFss)
                {
                    person.Rns = model.Rns;
                    person.KpsFss = model.KpsFss;
                    await _naturalPersonRepo.UpdateAsync(person);
                }
            }
            
            // Read again from the same cache key and handed to BuildXml, where it selects the
            // export folder.
            var boxName = _cache.Get<string?>("fss_req_boxname", null);
            var app = BuildApplication(model);
            await BuildXml(model, app, boxName);
            
            // The result carries no data; the outcome is the file written to the export folder.
            return TerminateResult();
        });
    }

    private async Task BuildXml(RequirementsApplicationModel model, RequirementApplication application, string boxName)
    {
        // Registers the n1 prefix for the FSS types namespace and xsi for XML Schema instance, so
        // the serializer writes elements with these prefixes.
        var ns = new XmlSerializerNamespaces();
        ns.Add("n1", "http://www.fss.ru/integration/types/ls/v01");
        ns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
        // UTF8Encoding(false) writes no byte order mark, and Indent makes the output multi-line.
        var xml = _xmlWithCacheSerializer.SerializeXml(application, new XmlWriterSettings
        {
            Indent = true,
            Encoding = new UTF8Encoding(false),
        }, ns);
        
        var temp = _tempManager.CreateTempFile();
        {
            await using var file = System.IO.File.OpenWrite(temp);
            // The serialized stream may be left at its end, so it is rewound when seekable; a
            // non-seekable stream is copied from its current position.
            if (xml.CanSeek)
            {
                xml.Seek(0, SeekOrigin.Begin);
            }
            
            await xml.CopyToAsync(file);
            // Closed before the copy below so all bytes are flushed and the temp file is released.
            file.Close();
            
            // Yields "Application_<Rns>_dd_MM_yyyy_<upper-case GUID>_request.xml"; the GUID keeps
            // repeated requests with the same RNS on one day from overwriting each other.
            var filename =
                $"Application_{model.Rns}_{DateTime.Now:dd_MM_yyyy}_{Guid.NewGuid().ToString().ToUpper()}_request.xml";
            // Rns comes from the request body and ends up in the file name. The resolved file's
            // parent directory must therefore equal the export folder exactly; for example, Rns
            // "a/b" places the file in a subfolder and throws.
            var exportFolder = Path.TrimEndingDirectorySeparator(Path.GetFullPath(_exportFolder.Create(boxName)));
            var exportPath = Path.GetFullPath(Path.Combine(exportFolder, filename));
            if (!string.Equals(Path.GetDirectoryName(exportPath), exportFolder, StringComparison.Ordinal))
            {
                throw new InvalidOperationException("Недопустимое имя файла заявки");
            }

            // Overwrite is allowed, though the GUID in the name makes a collision unlikely.
            System.IO.File.Copy(temp, exportPath, true);
        }
    }
    
    private RequirementApplication BuildApplication(RequirementsApplicationModel model)
    {
        // Id and IdMessage each get a fresh GUID on every call, and KpsNum takes the model's
        // KpsFss.
        var result = new RequirementApplication
        {
            CommonDataType = new CommonDataType
            {
                Id = Guid.NewGuid().ToString(),
                IdMessage = Guid.NewGuid().ToString(),
                DateStart = model.DateStart,
                KpsNum = model.KpsFss,
            },
        };

        // Only one request block is set. A legal entity sends INN, KPP, name and RNS; a natural
        // person sends INN, RNS, identity document data and full name.
        if (model.IsLegal)
        {
            result.SvedSostRaschJurRequest = new SvedSostRaschJurRequest
            {
                Inn = model.Inn,
                Kpp = model.Kpp,
                FullName = model.Name,
                RegNum = model.Rns,
            };
        }
        else
        {
            result.SvedSostRaschPhysRequest = new SvedSostRaschPhysRequest
            {
                Inn = model.Inn,
                RegNum = model.Rns,
                DocNumber = model.DocNum,
                DocSeries = model.DocSeries,
                DocDatCiv = model.DocDate,
                DocTypeCiv = model.DocType,
                FirstNameCiv = model.FirstName,
                LastNameCiv = model.LastName,
                MiddleNameCiv = model.Patronymic,
            };
        }

        return result;
    }
}
