/*
 * Verifies that the statistics report generator can be obtained from the factory. It also checks
 * that generating from a StatReportSupportDescription yields a document with a file name, a
 * content type and IsDocCompress false.
 */
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.Common;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using StatReportTransactionType = ZalneTro.Departments.CYROVEL.DocFlow.Report.TransactionType;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Regulation.GeneratorDescTests
{
	class StatDescGeneratorTester : BaseInitRegulation
	{
		[Test]
		public async Task BuildFileDesc_Success()
		{
			await ScopedServiceProvider(async serviceProvider =>
			{
				var descFileInfoGeneratorFactory = serviceProvider.GetService<IDescFileInfoGeneratorFactory>();

				Assert.IsNotNull(descFileInfoGeneratorFactory);

				var generatorReport = descFileInfoGeneratorFactory.GetGenerator((TransactionType)StatReportTransactionType.Report);

				Assert.IsNotNull(generatorReport);

				// The model types are written with full namespaces because their namespaces are
				// not imported here; Year is set on the common wrapper, and the form, period and
				// report fields go on the statistics support description.
				var docZip = await generatorReport.GenerateDescFileInfo(new EdoHandler.Regulations.Models.DescGenerator.CommonDescFileInfo
				{
					Year = "2020",
					SupportInfo = new EdoHandler.Regulations.Models.DescGenerator.Department.Stat.Report.StatReportSupportDescription
					{
						FormName = "Сведения об основных показателях деятельности малого предприятия",
						FormId = "601013006004",
						PeriodType = "месяц",
						PeriodNumber = "0402",
						ReportType = "статистический",
						ReportNumber = "3"
					}
				});

				Assert.IsNotNull(docZip);
				Assert.IsNotEmpty(docZip.OriginalFileName);
				Assert.AreEqual(docZip.IsDocCompress, false);
				Assert.IsNotEmpty(docZip.ContentType);
			});
		}
	}
}
