/*
 * Runs the FSS comments repository against a fresh TestDatabases for each test. SetUp inserts two
 * FSS doc flows and keeps their ids, so every test can attach comments to one or the other through
 * Add and then compare counts per doc flow. The Cyrovel comments repository is registered
 * alongside it to check that FSS comments never show up in its count. TearDown disposes the
 * databases after each test.
 */
using System;
using System.Threading.Tasks;
using Db.Common.Repo.MainDb.Cyrovel;
using Db.Common.Repo.MainDb.Fss;
using Db.Firebird.Contexts;
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;

namespace WebModule.Tests
{
    public class DocFlowCommentsTests
    {
        private TestDatabases _db;
        private long _first;
        private long _second;

        [SetUp]
        public async Task SetUp()
        {
            // The FSS doc flows repo is registered too because the comments need doc flow rows to
            // point at; _first and _second hold the ids it returns.
            _db = new TestDatabases(s => s
                .AddScoped<ICommentsRepo<FssComment>, FssCommentsRepo<MainDbContext>>()
                .AddScoped<IDocFlowsRepo<FssDocFlow>, FssDocFlowsRepo<MainDbContext>>()
                .AddScoped<ICommentsRepo<CyrovelComment>, CyrovelCommentsRepo<MainDbContext>>());
            var docFlows = _db.Get<IDocFlowsRepo<FssDocFlow>>();
            _first = (await docFlows.InsertAsync(new FssDocFlow { DocFlowId = "A", SendDate = DateTime.Now })).Id;
            _second = (await docFlows.InsertAsync(new FssDocFlow { DocFlowId = "B", SendDate = DateTime.Now })).Id;
        }

        [TearDown]
        public void TearDown() => _db.Dispose();

        /// <summary>
        /// Date and Importance are fixed, so calls differ only by doc flow id and text.
        /// </summary>
        private async Task<FssComment> Add(long idDocFlow, string text) =>
            await _db.Get<ICommentsRepo<FssComment>>().InsertAsync(new FssComment { IdDocFlow = idDocFlow, Comment = text, Date = DateTime.Now, Importance = 2 });

        [Test]
        public async Task CommentsAreAddedAndCountedPerDocFlow()
        {
            await Add(_first, "one");
            await Add(_first, "two");
            await Add(_second, "other");

            var comments = _db.Get<ICommentsRepo<FssComment>>();
            // Counting through DbSet.CountAsync and through CountWhere checks that both give the
            // same filtered result: 2 comments on the first doc flow and 1 on the second, 3 in
            // all.
            Assert.AreEqual(2, await comments.DbSet.CountAsync(q => q.IdDocFlow == _first));
            Assert.AreEqual(1, await comments.CountWhere(q => q.IdDocFlow == _second));
            Assert.AreEqual(3, await comments.Count());
            Assert.AreEqual(0, await _db.Get<ICommentsRepo<CyrovelComment>>().Count());
        }

        [Test]
        public async Task DeletingANoteOrADocFlowsNotesLeavesTheOthers()
        {
            var note = await Add(_first, "one");
            await Add(_first, "two");
            await Add(_second, "other");
            var comments = _db.Get<ICommentsRepo<FssComment>>();

            // Deleting one of the first doc flow's two notes leaves 1. Deleting by doc flow id
            // then clears the rest, and the second doc flow's note stays.
            comments.DeleteNoteById(note.Id);
            Assert.AreEqual(1, await comments.CountWhere(q => q.IdDocFlow == _first));

            comments.DeleteNotesByDocFlowId(_first);
            Assert.AreEqual(0, await comments.CountWhere(q => q.IdDocFlow == _first));
            Assert.AreEqual(1, await comments.CountWhere(q => q.IdDocFlow == _second));
        }
    }
}
