/*
 * Searches organizations by free text through IOrgProvider and expects exactly one hit whose Inn
 * matches the case. Count must also equal the number of items in Data.
 */
using System.Threading.Tasks;
using NUnit.Framework;
using OrgProvider.Interface;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services;

public class OrgProviderTest : BaseInitSystem
{
  [Test]
  [TestCase("ОАО \"Лес\"", "5003099460" )]
  [TestCase("Петров Сергей Николаевич", "770000000000" )]
  public async Task SelectItemsFromBdByIdMoreThanOne(string searchText, string inn )
  {
    var result = await AppProvider.GetService<IOrgProvider>()
                                  .LoadAllOrganization(searchText);
    Assert.NotNull(result);
    Assert.NotNull(result.Data);
    Assert.AreEqual(result.Count, result.Data.Count);
    Assert.AreEqual(result.Count, 1);
    Assert.AreEqual(result.Data[0].Inn, inn);
  }
}
