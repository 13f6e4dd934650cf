/*
 * Gets the Fss transaction replacement handler from its factory and calls ReplaceAsync with one
 * fixed set of parameters. The test passes if the call does not throw.
 */
using System;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionReplacementHandler;
using EdoHandler.MessageHandler.Models;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using WebModuleSystem.UnitTests.Base;
using ZalneTro.Departments;

namespace WebModuleSystem.UnitTests.Services;

internal class ReplaceTransactionHandlerTest : BaseInitRegulation
{
  [Test]
  public async Task ReplaceTest()
  {
    await ScopedServiceProvider(
      async provider =>
      {
        var factory = provider.GetService<IReplaceTransactionHandlerFactory>();

        // The factory picks the handler by department, and the params repeat Fss as their
        // DepartmentType so both agree.
        var replacer = factory.GetReplaceTransactionHandler(DepartmentType.Fss);
        await replacer.ReplaceAsync(new ReplaceTransactionHandlerParams
        {
          DepartmentType = DepartmentType.Fss,
          Mid = "mid",
          DocFlowId = "bb4b41a4b997143ec4a94777fb06413f",
          TransactionCode = 1
        });


      });
  }

}
