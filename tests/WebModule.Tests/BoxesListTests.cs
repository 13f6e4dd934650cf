/*
 * Runs the box and certificate repositories, registered over MainDbContext, against a database
 * that TestDatabases sets up for each test and disposes in TearDown. SetUp inserts three boxes:
 * two share an INN and KPP, one of them marked representative, and the third has a 12-digit INN
 * and no KPP. The tests check listing, login lookup, search by INN and KPP including a null KPP,
 * the representative flag, and certificate lookup by thumbprint in any letter case.
 */
using System.Linq;
using System.Threading.Tasks;
using Db.Common.Repo.MainDb.Common;
using Db.Firebird.Contexts;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;

namespace WebModule.Tests
{
    public class BoxesListTests
    {
        private TestDatabases _db;

        [SetUp]
        public async Task SetUp()
        {
            // Registers the repositories as scoped services; _db.Get resolves them.
            _db = new TestDatabases(s => s
                .AddScoped<ICertRepo, CertRepo<MainDbContext>>()
                .AddScoped<IBoxesRepo, BoxesRepo<MainDbContext>>());
            var boxes = _db.Get<IBoxesRepo>();
            await boxes.InsertAsync(new Boxes { Id = "box1", Inn = "7701000001", Kpp = "770101001", Email = "one@mail", Password = "p1" });
            await boxes.InsertAsync(new Boxes { Id = "box2", Inn = "7701000001", Kpp = "770101001", Email = "two@mail", Password = "p2", Representative = true });
            // Kpp is never set here, and the test below finds this box with a null KPP.
            await boxes.InsertAsync(new Boxes { Id = "box3", Inn = "500100732259", Email = "three@mail", Password = "p3" });
        }

        [TearDown]
        public void TearDown() => _db.Dispose();

        [Test]
        public async Task BoxesAreListedWithTheirInnAndLogins()
        {
            var boxes = _db.Get<IBoxesRepo>();

            // Results are sorted before comparing because the tests do not assume any order from
            // the repository.
            Assert.AreEqual(new[] { "box1", "box2", "box3" }, (await boxes.GetAllAsync()).Select(q => q.Id).OrderBy(q => q).ToArray());
            Assert.AreEqual(new[] { ("box1", "7701000001"), ("box2", "7701000001"), ("box3", "500100732259") },
                boxes.SelectInnWithBoxName().OrderBy(q => q.box).ToArray());
            Assert.AreEqual(("two@mail", "p2"), await boxes.LoadLoginAndPassword("box2"));
            Assert.AreEqual(3, (await boxes.LoadAllLoginAndPassword()).Count);
        }

        [Test]
        public async Task BoxesAreFoundByInnAndKpp()
        {
            var boxes = _db.Get<IBoxesRepo>();

            Assert.AreEqual(new[] { "box1", "box2" }, (await boxes.SelectAllBoxNamesByInnAndKpp("7701000001", "770101001")).OrderBy(q => q).ToArray());
            Assert.AreEqual(new[] { "box3" }, (await boxes.SelectAllBoxNamesByInnAndKpp("500100732259", null)).ToArray());
            Assert.IsTrue(await boxes.IsRepresentative("box2"));
            Assert.IsFalse(await boxes.IsRepresentative("box1"));
            // An INN that matches no box gives null rather than an exception.
            Assert.IsNull(await boxes.SelectFirstWhereInn("0000000000"));
        }

        [Test]
        public async Task CertificateIsFoundByThumbprintInAnyCase()
        {
            var certs = _db.Get<ICertRepo>();
            // The thumbprint is stored in lower case, and the lookups below use upper and mixed
            // case.
            await certs.InsertAsync(new Cert { Thumb = "ab12cd", Content = new byte[] { 1, 2, 3 } });

            Assert.IsTrue(await certs.CertExistByThumb("AB12CD"));
            Assert.AreEqual(new byte[] { 1, 2, 3 }, await certs.FindContentByThumb("Ab12Cd"));
            Assert.IsNull(await certs.FindContentByThumb("ffff"));
        }
    }
}
