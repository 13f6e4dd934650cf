/*
 * Builds a provider with AddProgressEdoFactory, resolves IProgressFactory from a scope of it, and
 * checks how stored progress JSON is read into the progress object's fields.
 */
using Common.Interfaces.Enums;
using Common.ProgressEdo;
using Common.ProgressEdo.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;

namespace WebModule.Tests
{
    public class ProgressFactoryTests
    {
        [Test]
        public void StoredProgressTextIsReadIntoProgressInfo()
        {
            using var provider = Services.Build(s => s.AddProgressEdoFactory());
            using var scope = provider.CreateScope();
            var factory = scope.ServiceProvider.GetRequiredService<IProgressFactory>();

            // States are given both as names (Success) and as a number (-1); the second transition
            // has no displayName and no date.
            var progress = factory.CreateProgress(
                "{\"version\":2,\"departmentType\":\"Fss\",\"docFlowType\":3,\"docFlowId\":\"id-1\",\"docFlowCommonState\":\"Processing\"," +
                "\"transStates\":[{\"transCode\":1,\"transactionState\":\"Success\",\"displayName\":\"Sent\",\"date\":\"2024-05-01T10:00:00\"}," +
                "{\"transCode\":2,\"transactionState\":-1}]}");

            Assert.AreEqual(2, progress.Version);
            Assert.AreEqual("id-1", progress.DocFlowId);
            Assert.AreEqual(DocFlowState.Processing, progress.DocFlowCommonState);
            Assert.AreEqual(2, progress.TransStates.Count);
            Assert.AreEqual(1, progress.TransStates[0].TransCode);
            Assert.AreEqual(DocFlowState.Success, progress.TransStates[0].TransactionState);
            Assert.AreEqual("Sent", progress.TransStates[0].DisplayName);
            // -1 reads as NotDefined, and the missing date stays null.
            Assert.AreEqual(DocFlowState.NotDefined, progress.TransStates[1].TransactionState);
            Assert.IsNull(progress.TransStates[1].Date);
            // An empty string gives null rather than an exception.
            Assert.IsNull(factory.CreateProgress(""));
        }
    }
}
