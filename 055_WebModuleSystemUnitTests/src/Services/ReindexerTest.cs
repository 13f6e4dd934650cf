/*
 * Runs reindexing of the Cyrovel doc flows stored for one box. The same filtered query runs on the
 * doc flow repository before and after the call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Reindexation;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using WebModuleSystem.UnitTests.Base;
using Db.Interfaces.MainDb.Base;
using ZalneTro.Departments;

namespace WebModuleSystem.UnitTests.Services;

public class ReindexerTest : BaseInitRegulation
{
  [Test]
  public async Task CheckConvertTest()
  {
    await ScopedServiceProvider(
      async provider =>
      {

        var boxName = "test_org_eln1";

        var cyrovelDocFlows = provider.GetService<IDocFlowsRepo<CyrovelDocFlow>>();
        // ToList makes the query on DbSet run against the database right here. The filter keeps
        // group 1 rows of this box sent in or after the given year, selecting only ReportingRange.
        cyrovelDocFlows.DbSet.Where(r => r.GroupId == 1 && r.SendDate.Year >= 2022 && r.BoxName == boxName)
                       .Select(r => r.ReportingRange).ToList();

      


        var caller = provider.GetService<IReindexateCaller>();

        // Reindexing runs over this box's stored Cyrovel doc flows.
        await caller.ReindexateAsync(DepartmentType.Cyrovel, boxName);



        cyrovelDocFlows.DbSet.Where(r => r.GroupId == 1 && r.SendDate.Year >= 2022 && r.BoxName == boxName)
                       .Select(r => r.ReportingRange).ToList();


      });
  }

}
