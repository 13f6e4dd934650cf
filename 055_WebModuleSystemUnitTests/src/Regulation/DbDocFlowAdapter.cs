/*
 * Tests for the Rpn regulation pieces. Two of them check how the RpnGroups enumeration maps names
 * to integer values and how many items it holds. The third resolves the doc flow adapter factory,
 * picks the Rpn provider and saves one filled-in record; it passes whenever SaveContentToDb
 * completes without throwing.
 */
using System;
using System.Threading.Tasks;
using EdoHandler.Regulations.Enums.Departments.RPN;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.Common;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using NUnit.Framework;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Departments;
using WebModuleSystem.UnitTests.Base;
using ZalneTro.Departments.RPN;

namespace WebModuleSystem.UnitTests.Regulation;

public class DbDocFlowAdapter : BaseInitRegulation
{
  [Test]
  [TestCase("report", 1)]
  [TestCase("request", 2)]
  public void RpnGroupTest(string name, int value)
  {
    // FromName finds an item by its name, and Value gives its integer, so "report" must yield 1
    // and "request" must yield 2.
    Assert.AreEqual(BaseEnum<RpnGroups, int>.FromName(name).Value, value);
  }

  [Test]
  public void RpnGroupAll()
  {
    // Pins the item count at two, so adding a group to RpnGroups makes this fail until the number
    // here is raised.
    Assert.AreEqual(BaseEnum<RpnGroups, int>.GetAllItems().Count, 2);
  }

  [Test]
  public async Task SaveDocFlowToDb()
  {
    var factory = AppProvider.GetService<IDbDocFlowsAdapterFactory>();
    Assert.IsNotNull(factory);

    // The department type picks which provider saves the data. SupportObject carries the
    // Rpn-specific group name and code, and DocFlowId is a fresh Guid string on each run.
    await factory.GetProvider(ZalneTro.Departments.DepartmentType.Rpn)
                 .SaveContentToDb(new DbDocFlowsAdapterData
                  {
                    DocFlowType = ZalneTro.Departments.RPN.DocFlow.DocFlowType.Report,
                    OrgInfo = new OrgInfo
                              {
                                Inn = "1111",
                                Kpp = "33333",
                                OrgName = "some name"
                              },
                    BoxName = "test_les@host1.example",
                    DocFlowId = Guid.NewGuid()
                                    .ToString(),
                    FileName = "1.xml",
                    FormVersion = "111",
                    Knd = "322322332",
                    ReportingRange = "4",
                    ReportingYear = "444",
                    SupportObject = new RpnDocFlowAdapterData
                                    {
                                      GroupName = "33", RpnCode = "33"
                                    }
                  });
  }
}
