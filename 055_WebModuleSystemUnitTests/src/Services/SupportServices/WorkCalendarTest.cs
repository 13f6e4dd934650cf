/*
 * Adds five working days to a parsed date through IWorkCalendar. There is no assertion, so only an
 * exception fails it.
 */
using System;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.SupportServices;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services.SupportServices;

public class WorkCalendarTest : BaseInitRegulation
{
  [Test]
  public async Task AddWorkingDaysTestAsync()
  {
    await ScopedServiceProvider(
      async provider =>
      {
        var workCalendar = provider.GetService<IWorkCalendar>();
        // DateTime.Parse uses the current culture, so whether this string reads as day-month or
        // month-day depends on the machine.
        var date = DateTime.Parse("01/11/2022");
        var result = workCalendar.AddWorkingDaysThisYear(date, 5).ToString();
      });

  }
}
