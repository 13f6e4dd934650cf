/*
 * Runs the department-specific message header generators over container archives from the test
 * file tree. Each test first checks that the archive exists, then loads it into a container
 * through ContainerCreator. It wraps the container in HeaderData with fixed sender and receiver
 * strings and a main document dictionary. IHeaderDataGenerator turns that into a header
 * description, which goes to the generator the factory builds for the department. The header is
 * not asserted, so each case passes when loading and generation finish without throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Header;
using EdoHandler.MessageHandler.Models;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Container;
using ZalneTro.Departments.RPN;
using WebModuleSystem.UnitTests.Base;
using ZalneTro.Departments;

namespace WebModuleSystem.UnitTests.Services;

public class TestMessageHeaderGenerator : BaseInitRegulation
{
  /// <summary>
  /// The paths climb three directories from the test run's working directory and use backslash
  /// separators, so File.Exists finds them only where that layout and separator apply.
  /// </summary>
  [Test]
  [TestCase("..\\..\\..\\ReferentNet\\WebModuleSystem\\UnitTests\\WebModuleSystem.UnitTests\\Reference\\TestFiles\\Docs\\StatDocs\\subtype1\\stat_unformal.STAT_JALMEVO.12345678_99-00_b09e4062ff9b57a5d675346db74ec8eb_1_1.zip")]
  [TestCase("..\\..\\..\\ReferentNet\\WebModuleSystem\\UnitTests\\WebModuleSystem.UnitTests\\Reference\\TestFiles\\Docs\\StatDocs\\subtype0\\STAT_JALMEVO.12345678_99-00_486948a0148ac453fd0332774e6de66f_4_1.zip")]
  [TestCase("..\\..\\..\\ReferentNet\\WebModuleSystem\\UnitTests\\WebModuleSystem.UnitTests\\Reference\\TestFiles\\Docs\\StatDocs\\subtype0\\STAT_JALMEVO.12345678_99-00_458349f46abe119962467994facb32b9_4_6.zip")]
  public async Task CheckResultStatAsync(string pathToContainer)
  {
    // Failing here reports a missing archive plainly, instead of as an error deeper inside
    // container loading.
    Assert.IsTrue(File.Exists(pathToContainer));

    await ScopedServiceProvider(
      async provider =>
      {
        var factory = provider.GetService<IHeaderGeneratorFactories>();
        var headerGenerator = provider.GetService<IHeaderDataGenerator>();
        var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);
        // CreateGenerator returns the Cyrovel generator, and its Generate takes the description
        // built from HeaderData, so both resolved services take part in one call chain.
        var header = factory.CreateGenerator(DepartmentType.Cyrovel)
                            .Generate(
                              headerGenerator.GetHeaderDescription(
                                new HeaderData
                                {
                                  Container = container,
                                  From = "from",
                                  To = "to",
                                  MainDocDictionary = new Dictionary
                                  {
                                    Dictionaries = new List<DictionaryPair>
                                    {
                                      new ()
                                      {
                                        // The main document dictionary holds only the report name
                                        // entry. Any other dictionary lookup the Cyrovel generator
                                        // needs has to cope with its absence.
                                        Key = MK.ResultAdapter.Const.MkFlagsConst.ReportName,
                                        Value = "lol"
                                      }
                                    }
                                  }
                                }));
      });
  }

  [Test]
  [TestCase("..\\..\\..\\ReferentNet\\WebModuleSystem\\UnitTests\\WebModuleSystem.UnitTests\\Reference\\TestFiles\\Docs\\FssDocs\\cir1\\FSS_tax.3101011870_tax_5f74483583a604b52806d37a6311a52e_1_4.zip")]
  public async Task CheckResultFssAsync(string pathToContainer)
  {
    Assert.IsTrue(File.Exists(pathToContainer));

    await ScopedServiceProvider(
      async provider =>
      {
        var factory = provider.GetService<IHeaderGeneratorFactories>();
        var headerGenerator = provider.GetService<IHeaderDataGenerator>();
        var container = await ContainerCreator.GetContainerAsync(provider, pathToContainer);
        // Unlike the Cyrovel case, the Fss header is built from an empty main document dictionary,
        // so this generator runs without the report name entry.
        var header = factory.CreateGenerator(DepartmentType.Fss)
                            .Generate(
                              headerGenerator.GetHeaderDescription(
                                new HeaderData
                                {
                                  Container = container,
                                  From = "from",
                                  To = "to",
                                  MainDocDictionary = new Dictionary
                                  {
                                    Dictionaries = new List<DictionaryPair>()
                                  }
                                }));
      });
  }
}
