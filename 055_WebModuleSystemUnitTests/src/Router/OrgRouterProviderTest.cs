/*
 * Integration tests for the router. Each sends a request for the organizations route through
 * IRouter and inspects the returned tuple. The first item is compared with status code 200, and
 * the second holds the response body typed by the generic argument. The second argument selects
 * what is asked for, for example "allowSend" or "ifns".
 */
using System.Threading.Tasks;
using NUnit.Framework;
using OrgProvider.Router.Models;
using Router.Interfaces;
using WebModuleSystem.UnitTests.Base;
using Router.Shared.Support;
using System.Collections.Generic;

namespace WebModuleSystem.UnitTests.Router;

public class OrgRouterProviderTest : BaseInitSystem
{
  private IRouter _router;


  /// <summary>
  /// NUnit runs this before every test, so _router is set before any test body uses it.
  /// </summary>
  [SetUp]
  public void InitTest()
  {
     _router = AppProvider.GetService<IRouter>();
  }

  [Test]
  public async Task TestOrgCount()
  {
    var result = await _router.RedirectToActionResultAsync<OrgListResponseMessage>(
                   "api/organizations",
                   string.Empty,
                   null,
                   null);

    Assert.IsNotNull(result);
  }

  [Test]
  public async Task LoadAllOrg()
  {
    var result = await _router.RedirectToActionResultAsync<OrgListResponseMessage>(
                   "api/organizations",
                   string.Empty,
                   null,
                   null);

    Assert.AreEqual(result.Item1, 200);
    Assert.IsNotNull(result);
    Assert.IsNotNull(result.Item2);
  }


  [Test]
  public async Task LoadAllOrgAllowSend()
  {
    var result = await _router.RedirectToActionResultAsync<OrgListResponseMessage>(
                   "api/organizations",
                   "allowSend",
                   null,
                   null);
    Assert.AreEqual(result.Item1, 200);
    Assert.IsNotNull(result);
    Assert.IsNotNull(result.Item2);
  }

  [Test]
  public async Task LoadIFns()
  {
    // Here the body is read as a list of strings, and the last argument passes boxName as a
    // name-value parameter; the other tests pass null there.
    var result = await _router.RedirectToActionResultAsync<List<string>>(
                   "api/organizations",
                   "ifns",
                   null,
                   new Dictionary<string, string> { { "boxName", "999abon1" } });
    Assert.AreEqual(result.Item1, 200);
    Assert.IsNotNull(result);
    Assert.IsNotNull(result.Item2);
  }
}
