/*
 * Runs four repository tests against a live database reached through AppProvider from the base
 * class. Each test needs its table to already hold rows: the first assertion fails on an empty
 * table. Three tests read or build a record, insert it, and check that the row count grows by
 * exactly one. The statistics test overwrites a fetched row's fields, inserts it, and reads it
 * back by DocFlowId. The tests write to the database and do not delete what they add.
 */
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.OldStat;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using System;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.OldStat;
using Stat = Db.Interfaces.Entities.MainDb.OldStat.Stat;

namespace WebModuleSystem.UnitTests.DbRepo.Cyrovel
{
    public class CyrovelRepo : Base.BaseInitSystem
    {
        [Test]
        public async Task CheckCyrovelDocflowRepo()
        {
            // Resolved from the root provider, not from a scope.
            var repo = AppProvider.GetService<IDocFlowsRepo<CyrovelDocFlow>>();

            var list = await repo.GetAllAsync();

            var countBeforeInsert = list.Count;

            // Requires existing rows, so this test cannot run on an empty table.
            Assert.AreNotEqual(0, countBeforeInsert);

            // A new entity is built field by field with a fixed Id of 2; the insert succeeds only
            // if the storage accepts that key.
            var cyrovelDocFlow = new Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel.CyrovelDocFlow()
            {
                Id = 2,
                DocFlowId = "2",
                BoxName = "Boxname",
                IsRead = false,
                IsVisible = true,
                ProgressVersion = "1",
                Progress = "1",
                DocFlowName = "123",
                Filename = "fileName",
                DocumentIdentificate = "123",
                VersForm = "12",
                ReportingRange = "1",
                ReportingYear = "2022",
                OrgName = "20",
                DepartmentCode = "23",
                Inn = "123",
                Okpo = "1234",
                SendDate = new DateTime(1998, 1, 1),
                DocFlowType = 1
            };

            Assert.IsNotNull(await repo.InsertAsync(cyrovelDocFlow));

            list = await repo.GetAllAsync();
            // Expects exactly one more row, for example 5 before the insert and 6 after.
            Assert.AreEqual(countBeforeInsert + 1, list.Count);

            Assert.IsNotNull(repo.GetFirstWhereAsync(r => r.BoxName == "Boxname"));
        }
        
        [Test]
        public async Task CheckCyrovelCommentsRepo()
        {
            var repo = AppProvider.GetService<ICommentsRepo<CyrovelComment>>();

            Assert.IsNotNull(repo);

            var comments = await repo.GetAllAsync();

            var countBeforeInsert = comments.Count;

            Assert.AreNotEqual(0, countBeforeInsert);

            var comment = comments.FirstOrDefault();

            Assert.IsNotNull(comment);

            // The fetched comment is changed in memory and inserted again as a new row, not
            // updated in place.
            comment.Comment = "World!";
            comment.Id = 2;
            
            await repo.InsertAsync(comment);

            Assert.IsNotNull(repo.GetFirstWhereAsync(r => r.Comment == "World!"));
            // Count is read from the repository after the insert, not from the list loaded
            // earlier.
            Assert.AreEqual(countBeforeInsert +1, await repo.Count());
        }
        
        [Test]
        public async Task CheckCyrovelTransactionRepo()
        {
            var repo = AppProvider.GetService<ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo>>();

            Assert.IsNotNull(repo);

            var records = await repo.GetAllAsync();

            var countBeforeInsert = records.Count;

            Assert.AreNotEqual(0, countBeforeInsert);

            var record = records.FirstOrDefault();

            Assert.IsNotNull(record);

            record.MessageId = "World!";
            // Same pattern as the comments test: the first record gets a new MessageId and Id 2,
            // then is inserted as an extra row.
            record.Id = 2;
            
            await repo.InsertAsync(record);

            Assert.IsNotNull(repo.GetFirstWhereAsync(r => r.MessageId == "World!"));
            Assert.AreEqual(countBeforeInsert +1, await repo.Count());
        }
        
        [Test]
        public async Task CheckOldCyrovelRepo()
        {
            var repo = AppProvider.GetService<IStatRepo>();

            var allStat = await repo.GetAllAsync();
            var stat = allStat.FirstOrDefault();
            
            Assert.AreNotEqual(0, allStat.Count);
            Assert.IsNotNull(stat);
            Assert.IsNotNull(stat.DocFlowId);
            Assert.IsNotNull(stat.BoxName);
            Assert.IsNotNull(stat.FileName);

            // The fetched row is overwritten and inserted as a new record so it can be found again
            // by the marker value "123".
            stat.DocFlowId = "123";
            stat.BoxName = "BoxName";
            stat.FileName = "FileName";
            stat.ConfirmSos = "Sos";
            stat.Converted = 1;

            await repo.InsertAsync(stat);

            // Returns the first row whose DocFlowId equals "123".
            var dbFind = await repo.GetFirstWhereAsync(r => r.DocFlowId == "123");
            
            Assert.IsNotNull(dbFind);
            Assert.AreEqual(stat.BoxName, dbFind.BoxName);
            Assert.AreEqual(stat.FileName, dbFind.FileName);
            Assert.AreEqual(stat.ConfirmSos, dbFind.ConfirmSos);
            // DocOkpo is not set above, so it compares the value carried over from the fetched
            // row.
            Assert.AreEqual(stat.DocOkpo, dbFind.DocOkpo);
            Assert.AreEqual(stat.Converted, dbFind.Converted);
        }
    }
}
