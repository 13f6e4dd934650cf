/*
 * Stores and returns per-group column settings as JSON files in a settings folder under the user's
 * roaming application data. The constructor fixes that folder and creates it if needed. The read
 * handler and the save handler both derive a file name from the edoName value and the group id,
 * check that the name stays inside the folder, and then read or overwrite the file. Both run
 * inside the error processor under the same operation tag, so exceptions are left to that
 * processor. Bad input is answered with a bad-request result carrying a message.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Controller.Shared.Infrastructure;
using Controller.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;
using Router.Shared.Support.WebView;
using Browser.Shared.Json;

namespace Controller.Shared
{
    [TxRoute("api/jssettings")]
    public class JsSettingsController : RouteHandlerBase
    {
        private readonly ILogger<JsSettingsController> _logger;
        private readonly IHandleErrorProcessor _errorProcessor;

        /// <summary>
        /// Full path of the settings folder; it is fixed at construction and is the root for every
        /// settings file this controller touches.
        /// </summary>
        private readonly string _path;

        public JsSettingsController(IHandleErrorProcessor errorProcessor, ILogger<JsSettingsController> logger)
        {
            // ApplicationData is the per-user roaming folder, so each user gets their own
            // settings.
            var appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            _path = Path.Combine(appdata, @"Referent\Settings");

            _errorProcessor = errorProcessor;
            _logger = logger;

            // The folder is created up front so the save handler can write its file without
            // creating directories itself.
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }
            
            _logger.LogInformation($"Директория для настроек: {_path}");
        }

        [TxRoute("columns")]
        public Task<IHandlerResult> GetColumns(string edoName, int idGroup)
        {
            return _errorProcessor.ProcessErrorAsync(OperationDesc.JsSettingsColumns, async () =>
                                                                                        {
                                                                                            // An empty name would produce a file name such as
                                                                                            // "_3_columns.json", so it is rejected before the
                                                                                            // path is built.
                                                                                            if (string.IsNullOrEmpty(edoName))
                                                                                            {
                                                                                                return BadRequestResult("Не передано наименование ЭДО");
                                                                                            }

                                                                                            // For edoName "abc" and idGroup 3 the file is
                                                                                            // "abc_3_columns.json" in the settings folder; a
                                                                                            // name containing separators or ".." can point
                                                                                            // elsewhere, which the next check catches.
                                                                                            var filePath = Path.Combine(_path, $"{edoName}_{idGroup}_columns.json");

                                                                                            if (!IsInsideFolder(_path, filePath))
                                                                                            {
                                                                                                return BadRequestResult("Недопустимое наименование ЭДО");
                                                                                            }

                                                                                            // A missing file is not an error: the handler
                                                                                            // returns OK with a null payload, meaning no
                                                                                            // settings are saved for this pair.
                                                                                            if (!System.IO.File.Exists(filePath))
                                                                                            {
                                                                                                return OkResult(null);
                                                                                            }
                                                                                            
                                                                                            _logger.LogInformation($"Запрос настроек столбцов из файла: {filePath}");

                                                                                            // The file content is returned as a raw JSON string,
                                                                                            // unparsed, exactly as the save handler wrote it.
                                                                                            var json = await System.IO.File.ReadAllTextAsync(filePath);

                                                                                            return OkResult(json);
                                                                                        });
        }


        [HttpPost]
        [AllowAnonymous]
        [TxRoute("setColumns")]
        public async Task<IHandlerResult> SetColumns([FromBody] RouteMessage message)
        {
            return await _errorProcessor.ProcessErrorAsync(OperationDesc.JsSettingsColumns, async () =>
                                                                                            {
                                                                                                // The whole settings object arrives as a JSON string
                                                                                                // in the message body, so an empty body is rejected
                                                                                                // before deserializing.
                                                                                                if (string.IsNullOrEmpty(message.Body))
                                                                                                {
                                                                                                    return BadRequestResult("Не переданы данные");
                                                                                                }

                                                                                                // The body carries the name, the group id and the
                                                                                                // columns together, so the save path comes from the
                                                                                                // payload rather than from route arguments.
                                                                                                var columns = MessageJson.Deserialize<DepartmentGroupColumns>(message.Body);

                                                                                                var edoName = columns.EdoName;
                                                                                                var idGroup = columns.IdGroup;
                                                                                                
                                                                                                if (string.IsNullOrEmpty(edoName))
                                                                                                {
                                                                                                    return BadRequestResult("Не передано наименование ЭДО");
                                                                                                }

                                                                                                var jcolumns = columns.Columns;
                                                                                                
                                                                                                // The kind is checked before GetArrayLength, which
                                                                                                // throws for any JSON value that is not an array.
                                                                                                if (jcolumns.ValueKind != JsonValueKind.Array)
                                                                                                {
                                                                                                    return BadRequestResult("Столбцы должны быть представлены как массив JSON");
                                                                                                }

                                                                                                // An empty array is refused, so a saved file always
                                                                                                // holds at least one column entry.
                                                                                                if (jcolumns.GetArrayLength() == 0)
                                                                                                {
                                                                                                    return BadRequestResult("Не переданы столбцы для сохранения");
                                                                                                }

                                                                                                // Uses the same naming and containment rule as
                                                                                                // GetColumns, so a file saved here can be read back
                                                                                                // with the same name and group id.
                                                                                                var filePath = Path.Combine(_path, $"{edoName}_{idGroup}_columns.json");

                                                                                                if (!IsInsideFolder(_path, filePath))
                                                                                                {
                                                                                                    return BadRequestResult("Недопустимое наименование ЭДО");
                                                                                                }
                                                                                                
                                                                                                _logger.LogInformation($"Сохранение настроек столбцов в файл: {filePath}");

                                                                                                // Only the columns array is written; the name and
                                                                                                // the group id live in the file name.
                                                                                                var json = MessageJson.Serialize(jcolumns);
                                                                                                
                                                                                                // WriteAllTextAsync replaces any earlier file for
                                                                                                // the same name and group, so the last save wins.
                                                                                                await System.IO.File.WriteAllTextAsync(filePath, json);

                                                                                                return OkResult();
                                                                                            });
        }

        /// <summary>
        /// Resolves both paths and tests that the file lies under the folder plus a trailing
        /// separator, ignoring case, so ".." escapes and sibling folders sharing a name prefix are
        /// rejected; an empty folder means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar))
            {
                root += Path.DirectorySeparatorChar;
            }

            return Path.GetFullPath(filePath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
