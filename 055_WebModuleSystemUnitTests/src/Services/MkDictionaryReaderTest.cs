/*
 * Checks the two dictionary services that turn codes into display names: the period service,
 * queried per department with a period code, and the report service, queried with a report code.
 * Each lambda resolves its service from the provider the base class hands in, then compares
 * GetName results with fixed strings. A change to the dictionary data therefore shows up here as a
 * failed comparison.
 */
using System;
using System.Threading.Tasks;
using Common.Interfaces.MkDictionary;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using ZalneTro.Departments;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services;

internal class MkDictionaryReaderTest : BaseInitRegulation
{
  [Test]
  public async Task CheckPeriodsAsync()
  {
    await ScopedServiceProvider(
      async provider =>
      {
        var service = provider.GetService<IMkDictionaryPeriodNames>();
        Assert.IsNotNull(service);

        // Rpn takes single-digit period codes: "1" and "2" give quarter names, "0" gives the year
        // name, and "5" gives a different name again.
        var result = service.GetName(DepartmentType.Rpn, "1");
        Assert.AreEqual(result, "первый квартал");

        result = service.GetName(DepartmentType.Rpn, "2");
        Assert.AreEqual(result, "второй квартал");

        result = service.GetName(DepartmentType.Rpn, "0");
        Assert.AreEqual(result, "год");

        result = service.GetName(DepartmentType.Rpn, "5");
        Assert.AreEqual(result, "прогноз платы за год");

        result = service.GetName(DepartmentType.Cyrovel, "01");
        Assert.AreEqual(result, "январь");

        // Cyrovel accepts four-character codes too: "1201" gives January like "01", "5656" gives a
        // week number and "0101" gives the year.
        result = service.GetName(DepartmentType.Cyrovel, "1201");
        Assert.AreEqual(result, "январь");

        result = service.GetName(DepartmentType.Cyrovel, "5656");
        Assert.AreEqual(result, "56-я неделя");

        result = service.GetName(DepartmentType.Cyrovel, "0101");
        Assert.AreEqual(result, "год");

        // Fns takes two-digit month codes such as "01" and "05", codes such as "71" with a longer
        // name, and the four-character week code like Cyrovel. It returns "-" unchanged.
        result = service.GetName(DepartmentType.Fns, "01");
        Assert.AreEqual(result, "январь");

        result = service.GetName(DepartmentType.Fns, "71");
        Assert.AreEqual(result, "за январь при реорганизации (ликвидации) организации");

        result = service.GetName(DepartmentType.Fns, "05");
        Assert.AreEqual(result, "май");

        result = service.GetName(DepartmentType.Fns, "5656");
        Assert.AreEqual(result, "56-я неделя");

        result = service.GetName(DepartmentType.Fns, "-");
        Assert.AreEqual(result, "-");

        // Fss maps "3" and "03" to the same name, so a leading zero makes no difference; "0" and
        // "12" both give the year name.
        result = service.GetName(DepartmentType.Fss, "3");
        Assert.AreEqual(result, "первый квартал");

        result = service.GetName(DepartmentType.Fss, "03");
        Assert.AreEqual(result, "первый квартал");

        result = service.GetName(DepartmentType.Fss, "9");
        Assert.AreEqual(result, "третий квартал");

        result = service.GetName(DepartmentType.Fss, "0");
        Assert.AreEqual(result, "год");

        result = service.GetName(DepartmentType.Fss, "12");
        Assert.AreEqual(result, "год");
      });
  }

  [Test]
  public async Task CheckReportsAsync()
  {
    await ScopedServiceProvider(
      async provider =>
      {
        var service = provider.GetService<IMkDictionaryReportNames>();
        Assert.IsNotNull(service);

        // Report codes are seven-digit strings, and each maps to its own full report title.
        var result = service.GetName(DepartmentType.Cyrovel, "0600001");
        Assert.AreEqual(result, "Сведения об инвестиционной деятельности юридических лиц, входящих в группу предприятий");
        result = service.GetName(DepartmentType.Cyrovel, "0601009");
        Assert.AreEqual(result, "Основные сведения о деятельности организации");
        result = service.GetName(DepartmentType.Cyrovel, "9711016");
        Assert.AreEqual(result, "Сведения о производстве продукции животноводства и поголовье скота");
      });
  }
}
