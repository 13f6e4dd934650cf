/*
 * Resolves the reading confirmation sender from the provider and runs PrepareAsync with the
 * argument 8. There is no assertion, so the test passes whenever that call completes without
 * throwing.
 */
using System;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ReadingConfirmationContainerSender;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Services;

internal class ReadingConfirmationContainerSenderTest : BaseInitRegulation
{
  [Test]
  public async Task GenerateTest()
  {
    await ScopedServiceProvider(
      async (provider) =>
      {
        var service = provider.GetService<IReadingConfirmationContainerSender>();
        await service.PrepareAsync(8);
      });
  }
}
