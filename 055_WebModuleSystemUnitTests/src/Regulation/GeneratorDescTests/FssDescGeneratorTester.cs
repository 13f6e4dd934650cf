/*
 * Checks that the description generator factory, resolved from a scoped dependency-injection
 * provider, returns generators for five FSS transaction types. It then runs only the Report
 * generator on a sample FssSupportDescription and checks the returned document's file name,
 * compression flag and content type. The other four generators are only checked for existence.
 */
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.DescGenerator;
using EdoHandler.Regulations.Models.DescGenerator.Department.Fss;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using PovedTransactionType = ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType;
using ReportTransactionType = ZalneTro.Departments.FSS.DocFlow.Report.TransactionType;
using RequestSickLeaveTransactionType = ZalneTro.Departments.FSS.DocFlow.RequestSickLeave.TransactionType;
using SickLeaveTransactionType = ZalneTro.Departments.FSS.DocFlow.SickLeave.TransactionType;
using SubscriptionTransactionType = ZalneTro.Departments.FSS.DocFlow.Subscription.TransactionType;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Regulation.GeneratorDescTests
{
	class FssDescGeneratorTester : BaseInitRegulation
	{
		[Test]
		public async Task BuildFileDesc_Success()
		{
			await ScopedServiceProvider(async serviceProvider =>
			{
				// GetService returns null rather than throwing when the interface is not
				// registered, so the following assertion is what reports a missing registration.
				var descFileInfoGeneratorFactory = serviceProvider.GetService<IDescFileInfoGeneratorFactory>();

				Assert.IsNotNull(descFileInfoGeneratorFactory);

				// Each department-specific enum value is cast to the shared TransactionType that
				// the factory is queried with; a type the factory cannot serve shows up as a
				// failed null check below.
				var generatorRequestOfTemporaryDisabled = descFileInfoGeneratorFactory.GetGenerator((TransactionType)RequestSickLeaveTransactionType.RequestELN);
				var generatorInsuranceElectronicSickLeaveMessage = descFileInfoGeneratorFactory.GetGenerator((TransactionType)SickLeaveTransactionType.InsurerInformationELN);
				var generatorRequestRequestPOVED = descFileInfoGeneratorFactory.GetGenerator((TransactionType)PovedTransactionType.RequestPOVED);
				var generatorRequestAffiliate = descFileInfoGeneratorFactory.GetGenerator((TransactionType)SubscriptionTransactionType.RequestFSS);
				var generatorReport = descFileInfoGeneratorFactory.GetGenerator((TransactionType)ReportTransactionType.Report);

				Assert.IsNotNull(generatorRequestOfTemporaryDisabled);
				Assert.IsNotNull(generatorInsuranceElectronicSickLeaveMessage);
				Assert.IsNotNull(generatorRequestRequestPOVED);
				Assert.IsNotNull(generatorRequestAffiliate);
				Assert.IsNotNull(generatorReport);

				// Year sits on the common wrapper while SupportInfo carries the FSS-specific
				// fields; the assertions below check only that the result has a name, a content
				// type and IsDocCompress false, not that these values reach it.
				var fssData = new CommonDescFileInfo
				{
					Year = "2020",
					SupportInfo = new FssSupportDescription
					{
						Type = "DocType",
						Period = "FileRangeValue",
						FormatVersion = "FormatVersion",
						FormName = "FormName",
						Rns = "FssRegNo",
						Kps = "KPSCode"
					}
				};

				var docZip = await generatorReport.GenerateDescFileInfo(fssData);

				Assert.IsNotNull(docZip);
				Assert.IsNotEmpty(docZip.OriginalFileName);
				Assert.AreEqual(docZip.IsDocCompress, false);
				Assert.IsNotEmpty(docZip.ContentType);
			});
		}
	}
}
