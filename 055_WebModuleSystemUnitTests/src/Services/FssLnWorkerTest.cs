/*
 * Calls the sick-leave inserter's AppendDbAsync with default parameters. If it throws
 * NotSupportedException, the test requires the exact message text given in the assertion.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssSickLeaveInfoInserter;
using EdoHandler.MessageHandler.Models;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using System.Threading.Tasks;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services
{
    public class FssLnWorkerTest : BaseInitRegulation
    {
        [Test]
        public async Task AppendInBdTest()
        {
            await ScopedServiceProvider(async (provider) =>
            {
                var fssLnWorker = provider.GetService<IFssSickLeaveInfoInserter>();

                // The assertion runs only inside the catch block. If AppendDbAsync completes
                // normally, nothing is checked; any other exception type propagates out of the
                // test.
                try
                {
                    await fssLnWorker.AppendDbAsync(new FssSickLeaveParams());
                }
                catch (System.NotSupportedException ex)
                {
                    Assert.AreEqual("Тип транзакции отчет не поддерживается интерфейсом IFssSickLeaveInfoInserter",ex.Message);
                }
            });
        }
    }
}
