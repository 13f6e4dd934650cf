/*
 * Tests the FSS note routes through the router over one doc flow row in a test database. SetUp
 * registers the router, the FSS router, and the comment and doc flow repositories on the main
 * database context, inserts the doc flow, and builds the router. Dispatch sends a page message for
 * "api/fss/" plus the route and parses the serialized reply as JSON. Notes and Count read the
 * result property of that reply.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Browser.Shared.Json;
using Db.Common.Repo.MainDb.Fss;
using Db.Firebird.Contexts;
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using Router.Base;
using Router.Fss;
using Router.Interfaces;

namespace WebModule.Tests
{
    /// <summary>
    /// The notes routes of 025's NotesControllerBase (FSS's NotesController of 018) through 092's router, over a doc
    /// flow stored in the main database.
    /// </summary>
    public class DocFlowNotesRouteTests
    {
        private TestDatabases _db;
        private IRouter _router;
        private long _docFlow;

        [SetUp]
        public async Task SetUp()
        {
            _db = new TestDatabases(s => s.AddRouter().AddFssRouter()
                .AddScoped<ICommentsRepo<FssComment>, FssCommentsRepo<MainDbContext>>()
                .AddScoped<IDocFlowsRepo<FssDocFlow>, FssDocFlowsRepo<MainDbContext>>());
            // The Id of the inserted row is what every route receives as idDocFlow.
            _docFlow = (await _db.Get<IDocFlowsRepo<FssDocFlow>>().InsertAsync(new FssDocFlow { DocFlowId = "A", SendDate = DateTime.Now })).Id;
            _router = _db.Provider.GetRequiredService<IRouter>();
            // The router is built once, before any message is dispatched.
            _router.Build();
        }

        [TearDown]
        public void TearDown() => _db.Dispose();

        private async Task<JsonElement> Dispatch(string route) =>
            JsonDocument.Parse(MessageJson.Serialize(await _router.DispatchAsync(SharedLayerHost.PageMessage("api/fss/" + route, "")))).RootElement;

        /// <summary>
        /// Returns the comment text of each note in the order the route lists them.
        /// </summary>
        private async Task<string[]> Notes() =>
            (await Dispatch($"getNotes?idDocFlow={_docFlow}")).GetProperty("result").EnumerateArray().Select(q => q.GetProperty("comment").GetString()).ToArray();

        private async Task<int> Count() =>
            (await Dispatch($"notesCount?idDocFlow={_docFlow}")).GetProperty("result").GetProperty("count").GetInt32();

        [Test]
        public async Task NotesAreAddedEditedListedCountedAndDeleted()
        {
            // Three notes with rising timestamps. The list is expected newest first.
            await Dispatch($"addNote?idDocFlow={_docFlow}&note=first&dateTime=2024-05-17T10:00:00");
            await Dispatch($"addNote?idDocFlow={_docFlow}&note=second&dateTime=2024-05-18T10:00:00");
            await Dispatch($"addNote?idDocFlow={_docFlow}&note=third&dateTime=2024-05-19T10:00:00");
            // The note's id is read from the DbSet, because the addNote reply is not used.
            var first = _db.Get<ICommentsRepo<FssComment>>().DbSet.Single(q => q.Comment == "first").Id;

            // The note is escaped so that characters such as '+', ' ', ',' and '%' reach the route
            // unchanged.
            var edited = await Dispatch($"editNote?id={first}&note={Uri.EscapeDataString("1+1 = 2, 100%")}");

            Assert.AreEqual(200, edited.GetProperty("statusCode").GetInt32());
            // The edited note keeps the earliest time, so it stays last in the list.
            Assert.AreEqual(new[] { "third", "second", "1+1 = 2, 100%" }, await Notes());
            Assert.AreEqual(3, await Count());

            await Dispatch($"deleteNote?id={first}");
            Assert.AreEqual(new[] { "third", "second" }, await Notes());

            await Dispatch($"deleteAllNotes?idDocFlow={_docFlow}");
            Assert.AreEqual(0, await Count());
        }

        [Test]
        public async Task EmptyOrTooLongNotesAndUnknownNotesAreRefused()
        {
            // An empty note is expected to get 400, a 501-character note the error for the
            // 500-character limit, and an unknown id 999 a 500 with its error text.
            var empty = await Dispatch($"addNote?idDocFlow={_docFlow}&note=&dateTime=2024-05-17T10:00:00");
            var tooLong = await Dispatch($"addNote?idDocFlow={_docFlow}&note={new string('a', 501)}&dateTime=2024-05-17T10:00:00");
            var unknown = await Dispatch("editNote?id=999&note=changed");

            Assert.AreEqual(400, empty.GetProperty("statusCode").GetInt32());
            Assert.AreEqual("Заметка не может иметь длину больше 500 символов!", tooLong.GetProperty("result").GetProperty("errorText").GetString());
            Assert.AreEqual(500, unknown.GetProperty("statusCode").GetInt32());
            StringAssert.Contains("По переданному id не найдено заметки!", unknown.GetProperty("result").GetProperty("errorText").GetString());
            // None of the refused requests left a note behind.
            Assert.AreEqual(0, await Count());
        }
    }
}
