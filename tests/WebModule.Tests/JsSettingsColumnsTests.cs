/*
 * Runs the settings routes for grid columns through a freshly built router, with XDG_CONFIG_HOME
 * pointed at a new temp folder for each test. The variable is set before the provider is built,
 * and it is put back only after the provider is disposed. Dispatch wraps a route in a page
 * message, serializes the router's answer and parses it back, so the tests read statusCode and
 * result as the page would. Columns builds the JSON body that setColumns takes.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Browser.Shared.Json;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using Router.Base;
using Router.Interfaces;

namespace WebModule.Tests
{
    /// <summary>
    /// The grids' column settings of 025's JsSettingsController through 092's router, kept in the user's application
    /// data (here a folder of the test's own, through XDG_CONFIG_HOME).
    /// </summary>
    public class JsSettingsColumnsTests
    {
        private string _appData;
        private string _savedAppData;
        private ServiceProvider _provider;
        private IRouter _router;

        [SetUp]
        public void SetUp()
        {
            // The "N" format gives 32 hex digits with no dashes, so every test writes into a
            // folder no other run shares.
            _appData = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "appdata-" + Guid.NewGuid().ToString("N"))).FullName;
            // This may be null when the variable was never set; TearDown writes it back, and
            // setting null removes the variable again.
            _savedAppData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _appData);
            _provider = Services.Build(s => s.AddRouter());
            _router = _provider.GetRequiredService<IRouter>();
            _router.Build();
        }

        [TearDown]
        public void TearDown()
        {
            // Disposed first, so the services are gone before the variable is restored and their
            // folder is deleted.
            _provider.Dispose();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _savedAppData);
            // The delete is recursive and takes any subfolders the routes created under the test
            // folder.
            if (Directory.Exists(_appData)) Directory.Delete(_appData, true);
        }

        private async Task<JsonElement> Dispatch(string route, string body = "") =>
            JsonDocument.Parse(MessageJson.Serialize(await _router.DispatchAsync(SharedLayerHost.PageMessage("api/jssettings/" + route, body)))).RootElement;

        /// <summary>
        /// The double braces become literal braces. Columns is inserted as raw JSON and edoName is
        /// not escaped, so callers pass plain names. For example, ("fss", 4, "[\"rns\"]") gives
        /// {"edoName":"fss","idGroup":4,"columns":["rns"]}.
        /// </summary>
        private static string Columns(string edoName, int idGroup, string columns) =>
            $"{{\"edoName\":\"{edoName}\",\"idGroup\":{idGroup},\"columns\":{columns}}}";

        [Test]
        public async Task ColumnsSetForTwoGridsComeBackForEach()
        {
            // Each (edoName, idGroup) pair is a separate grid, so fss/1 and fss/4 are saved side
            // by side.
            Assert.AreEqual(200, (await Dispatch("setColumns", Columns("fss", 1, "[{\"name\":\"date\",\"width\":120},{\"name\":\"inn\"}]"))).GetProperty("statusCode").GetInt32());
            Assert.AreEqual(200, (await Dispatch("setColumns", Columns("fss", 4, "[\"rns\"]"))).GetProperty("statusCode").GetInt32());

            // The columns come back as a string that holds the JSON text exactly as it was sent,
            // width included.
            Assert.AreEqual("[{\"name\":\"date\",\"width\":120},{\"name\":\"inn\"}]", (await Dispatch("columns?edoName=fss&idGroup=1")).GetProperty("result").GetString());
            Assert.AreEqual("[\"rns\"]", (await Dispatch("columns?edoName=fss&idGroup=4")).GetProperty("result").GetString());
            // A group with nothing saved answers with no result member at all, not with an empty
            // one.
            Assert.IsFalse((await Dispatch("columns?edoName=fss&idGroup=2")).TryGetProperty("result", out _));
        }

        [Test]
        public async Task ColumnsOutsideTheSettingsFolderOrWithoutAnyAreRefused()
        {
            // "../../fss" would climb two folders above the settings folder, so the name is
            // refused.
            var escaping = await Dispatch("setColumns", Columns("../../fss", 1, "[\"rns\"]"));
            var empty = await Dispatch("setColumns", Columns("fss", 1, "[]"));

            Assert.AreEqual(400, escaping.GetProperty("statusCode").GetInt32());
            Assert.AreEqual("Недопустимое наименование ЭДО", escaping.GetProperty("result").GetProperty("errorText").GetString());
            Assert.AreEqual(400, empty.GetProperty("statusCode").GetInt32());
            // Neither refusal leaves a file anywhere under the test folder, subfolders included.
            Assert.AreEqual(0, Directory.GetFiles(_appData, "*", SearchOption.AllDirectories).Length);
        }
    }
}
