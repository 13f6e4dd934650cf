/*
 * Checks the PoA repositories' selection queries on test databases that register only the two PoA
 * repositories over PoAContext. Begin and end dates are stored as dd.MM.yyyy strings built from
 * today's date, so the split into in force, expiring and expired holds whenever the tests run.
 * SetUp builds a new TestDatabases for every test, and TearDown disposes it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Db.Common.Repo.PoARepo;
using Db.Firebird.Contexts;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb.Repo;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;

namespace WebModule.Tests
{
    public class PowerOfAttorneyExpiryTests
    {
        private TestDatabases _db;

        [SetUp]
        public void SetUp() => _db = new TestDatabases(s => s
            .AddScoped<IPowerOfAttorneyRepo, PowerOfAttorneyRepo<PoAContext>>()
            .AddScoped<IElectronPoARepo, ElectronPoARepo<PoAContext>>());

        [TearDown]
        public void TearDown() => _db.Dispose();

        /// <summary>
        /// InvariantCulture keeps the format's dots whatever the machine's culture; Day(-10) gives
        /// the date ten days ago and Day(5) the date five days ahead.
        /// </summary>
        private static string Day(int fromToday) => DateTime.Today.AddDays(fromToday).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);

        /// <summary>
        /// Number is N- followed by the id, so a search by number can single out one row.
        /// </summary>
        private Task Add(string id, string begin, string end, string inn = "7701000001") =>
            _db.Get<IPowerOfAttorneyRepo>().InsertAsync(new PowerOfAttorneyDbEntry { Id = id, Inn = inn, Number = "N-" + id, Dates = begin, DateExp = end });

        [Test]
        public async Task PowersOfAttorneyAreSplitIntoInForceExpiringAndExpired()
        {
            await Add("in-force", Day(-10), "31.12.2099");
            await Add("expiring", Day(-10), Day(5));
            await Add("expired", "13.01.2020", "25.12.2020");
            // not-begun starts in three days; SelectIdOfExpired returns it together with the PoA
            // that ended in 2020.
            await Add("not-begun", Day(3), "31.12.2099");
            var repo = _db.Get<IPowerOfAttorneyRepo>();
            // Thirty days ahead is the warning line: expiring ends in 5 days, before it, and
            // in-force ends in 2099, after it.
            var warning = DateTime.Now.AddDays(30);

            Assert.AreEqual(new[] { "in-force" }, (await repo.SelectIdNormal(warning)).ToArray());
            Assert.AreEqual(new[] { "expiring" }, (await repo.SelectIdOfExpireTimeLater(warning)).ToArray());
            Assert.AreEqual(new[] { "expired", "not-begun" }, (await repo.SelectIdOfExpired()).OrderBy(q => q).ToArray());
        }

        [Test]
        public async Task SearchTextNarrowsTheListAndOrderGoesByFinishDate()
        {
            await Add("b", Day(-10), "31.12.2098", inn: "7701000001");
            await Add("a", Day(-10), "30.12.2098", inn: "7701000001");
            await Add("c", Day(-10), "29.12.2098", inn: "5001007322");
            var repo = _db.Get<IPowerOfAttorneyRepo>();

            // 7701 matches the INN of a and b but not c's 5001007322; with orderByFinDate, a
            // (ending on the 30th) comes before b (ending on the 31st) although it was inserted
            // later.
            Assert.AreEqual(new[] { "a", "b" }, (await repo.SelectIdNormal(DateTime.Now.AddDays(30), "7701", orderByFinDate: true)).ToArray());
            // N-C finds c, whose number is N-c, so the match ignores case.
            Assert.AreEqual(new[] { "c" }, (await repo.SelectIdNormal(DateTime.Now.AddDays(30), "N-C")).ToArray());
            // A search text containing an apostrophe matches nothing and the query still runs.
            Assert.IsEmpty(await repo.SelectIdNormal(DateTime.Now.AddDays(30), "o'clock"));
        }

        [Test]
        public async Task ElectronicPowersOfAttorneyInWorkAndInErrorAreFoundByText()
        {
            var repo = _db.Get<IElectronPoARepo>();
            ElectronPoA Poa(PoAStatus status, string inn) => new()
            {
                Id = Guid.NewGuid(), Status = status, PrincipalInn = inn, Number = "E-1", DateOfAdd = DateTime.Now,
                BeginDate = DateTime.Today, ExpireDate = DateTime.Today.AddYears(1)
            };
            // Only the Created PoA of INN 7701000001 counts as a warning and only the ErrorOnSend
            // one as an error; the Sent PoA and the other INN's draft appear in neither result.
            var draft = await repo.InsertAsync(Poa(PoAStatus.Created, "7701000001"));
            var failed = await repo.InsertAsync(Poa(PoAStatus.ErrorOnSend, "7701000001"));
            await repo.InsertAsync(Poa(PoAStatus.Sent, "7701000001"));
            await repo.InsertAsync(Poa(PoAStatus.Created, "5001007322"));

            Assert.AreEqual(new[] { draft.Id }, (await repo.SelectIdOfWarningWithSearchText("7701")).ToArray());
            Assert.AreEqual(new[] { failed.Id }, (await repo.SelectIdOfErrorWithSearchText("7701")).ToArray());
        }
    }
}
