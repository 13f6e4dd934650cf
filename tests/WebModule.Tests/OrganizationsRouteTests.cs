/*
 * Sends organisation routes through a router built over test databases. SetUp seeds three boxes,
 * four FNS directions (one a duplicate), two legal persons and two natural persons, and only then
 * builds the router. Dispatch turns a URL into a page message and parses the serialized answer.
 * Orgs reads one member from each item of result.data and sorts the values, so the assertions do
 * not depend on the order the rows come back in.
 */
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Browser.Shared.Json;
using Db.Common.Repo.MainDb.Common;
using Db.Common.Repo.MainDb.Directions;
using Db.Common.Repo.PoARepo;
using Db.Firebird.Contexts;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.Directions;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using Db.Interfaces.PoADb.Repo;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using OrgProvider.Services.Di;
using Router.Base;
using Router.Interfaces;

namespace WebModule.Tests
{
    /// <summary>
    /// The organisations routes of 014 through 092's router and 013's provider, as 082 registers them, over the web
    /// module's databases: three boxes, of which box1 and box2 have FNS directions, with their legal and natural persons.
    /// </summary>
    public class OrganizationsRouteTests
    {
        /// <summary>
        /// Owns the service provider and the databases for one test, and is disposed in TearDown.
        /// </summary>
        private TestDatabases _db;
        private IRouter _router;

        [SetUp]
        public async Task SetUp()
        {
            _db = new TestDatabases(s => s.AddRouter().AddOrgProvider()
                .AddScoped<IBoxesRepo, BoxesRepo<MainDbContext>>()
                .AddScoped<IDirectionsFnsRepo, FnsDirectionsRepo<MainDbContext>>()
                .AddScoped<INaturalPersonRepo, NaturalPersonRepo<PoAContext>>()
                .AddScoped<ILegalPersonRepo, LegalPersonRepo<PoAContext>>());
            var boxes = _db.Get<IBoxesRepo>();
            await boxes.InsertAsync(new Boxes { Id = "box1", Inn = "7701000001" });
            await boxes.InsertAsync(new Boxes { Id = "box2", Inn = "770100732259" });
            await boxes.InsertAsync(new Boxes { Id = "box3", Inn = "5003099460" });
            var directions = _db.Get<IDirectionsFnsRepo>();
            // box1 gets 7701 twice and 7702 once, box2 gets 5001, and box3 gets none. The
            // duplicate tests that ifns lists each code once, and box3 is what allowSend must
            // leave out.
            foreach (var (box, code) in new[] { ("box1", "7701"), ("box1", "7701"), ("box1", "7702"), ("box2", "5001") })
                await directions.InsertAsync(new FnsDirection { BoxName = box, CodeIFns = code });
            var legal = _db.Get<ILegalPersonRepo>();
            // PostPersonId points L1's responsible person at N2.
            await legal.InsertAsync(new LegalPerson { Id = "L1", Inn = "7701000001", Kpp = "770101001", Name = "ООО \"Лес\"", PostPersonId = "N2" });
            await legal.InsertAsync(new LegalPerson { Id = "L2", Inn = "5003099460", Kpp = "500301001", Name = "АО \"Поле\"" });
            var natural = _db.Get<INaturalPersonRepo>();
            await natural.InsertAsync(new NaturalPerson { Id = "N1", Inn = "770100732259", LastName = "Петров", FirstName = "Сергей", Patronymic = "Николаевич" });
            // Employee = 1 marks N2 as an employee. It is found by the person search but not by
            // the organisation search.
            await natural.InsertAsync(new NaturalPerson { Id = "N2", Inn = "770200000000", LastName = "Иванов", FirstName = "Иван", Patronymic = "Иванович", Employee = 1 });
            _router = _db.Provider.GetRequiredService<IRouter>();
            _router.Build();
        }

        [TearDown]
        public void TearDown() => _db.Dispose();

        /// <summary>
        /// The result as 132's CommonViewModel sends it to the page.
        /// </summary>
        private async Task<JsonElement> Dispatch(string route) =>
            JsonDocument.Parse(MessageJson.Serialize(await _router.DispatchAsync(RouterBuildTests.PageMessage("https://web.referent/" + route)))).RootElement;

        /// <summary>
        /// Each item must have the member as a string, or GetString throws.
        /// </summary>
        private static string[] Orgs(JsonElement answer, string member) =>
            answer.GetProperty("result").GetProperty("data").EnumerateArray().Select(q => q.GetProperty(member).GetString()).OrderBy(q => q).ToArray();

        [Test]
        public async Task AllOrganizationsAreFilteredBySearchText()
        {
            // "770" matches INNs 7701000001 (L1), 770100732259 (N1) and 770200000000 (N2), but N2
            // is an employee, so count is 2.
            var answer = await Dispatch("api/organizations?searchText=770");

            Assert.AreEqual(200, answer.GetProperty("statusCode").GetInt32());
            Assert.AreEqual("req-1", answer.GetProperty("_requestId").GetString());
            Assert.AreEqual(2, answer.GetProperty("result").GetProperty("count").GetInt32());
            Assert.AreEqual(new[] { "7701000001", "770100732259" }, Orgs(answer, "inn"));
            // A natural person's name is given as "ИП" followed by the full name, and a legal
            // person keeps its own name.
            Assert.AreEqual(new[] { "ИП Петров Сергей Николаевич", "ООО \"Лес\"" }, Orgs(answer, "name"));
            // L1's responsible person comes from N2. N1, who has no PostPersonId, is listed with
            // his own name.
            Assert.AreEqual(new[] { "Иванов Иван Иванович", "Петров Сергей Николаевич" }, Orgs(answer, "responsiblePersonName"));
        }

        [Test]
        public async Task AllowSendListsOrganizationsWhoseBoxHasAnFnsDirection()
        {
            var answer = await Dispatch("api/organizations/allowSend");

            Assert.AreEqual(200, answer.GetProperty("statusCode").GetInt32());
            // Only box1 and box2 have FNS directions, so the organisation with box3's INN is left
            // out.
            Assert.AreEqual(new[] { "7701000001", "770100732259" }, Orgs(answer, "inn"));
            Assert.AreEqual(new[] { "box1", "box2" }, Orgs(answer, "boxName"));
        }

        [Test]
        public async Task PersonListHoldsEmployeesToo()
        {
            var answer = await Dispatch("api/organizations/person?searchText=770");

            // The person list holds natural persons only, employees included, which is why N2
            // appears and L1 does not.
            Assert.AreEqual(new[] { "770100732259", "770200000000" }, Orgs(answer, "inn"));
        }

        [Test]
        public async Task IfnsGivesTheBoxTaxOfficeCodesOnceEach()
        {
            var answer = await Dispatch("api/organizations/ifns?boxName=box1");

            Assert.AreEqual(200, answer.GetProperty("statusCode").GetInt32());
            // box1's three rows give the two distinct codes.
            Assert.AreEqual(new[] { "7701", "7702" }, answer.GetProperty("result").EnumerateArray().Select(q => q.GetString()).OrderBy(q => q).ToArray());
        }

        [Test]
        public async Task RepositoryFailureComesBackAsTheErrorProcessorsResult()
        {
            // Dropping the table makes the directions repository throw during the request.
            _db.Get<MainDbContext>().Database.ExecuteSqlRaw("DROP TABLE directions_fns");

            var answer = await Dispatch("api/organizations/ifns?boxName=box1");

            // The failure becomes a 500 answer that keeps the request id and carries the handler's
            // error text, followed by the exception details.
            Assert.AreEqual(500, answer.GetProperty("statusCode").GetInt32());
            Assert.AreEqual("req-1", answer.GetProperty("_requestId").GetString());
            StringAssert.StartsWith("При попытке получения направлений обмена для организации, произошла неожиданная ошибка",
                answer.GetProperty("result").GetProperty("errorText").GetString());
        }
    }
}
