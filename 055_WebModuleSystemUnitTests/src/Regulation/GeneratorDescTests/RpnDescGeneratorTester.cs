/*
 * Resolves the description generator factory in a scoped provider, obtains the RPN report
 * generator and generates a description from sample organisation data. It then checks that the
 * result has a file name and a content type and is marked uncompressed.
 */
using System;
using System.Threading.Tasks;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.Common;
using EdoHandler.Regulations.Models.DescGenerator;
using EdoHandler.Regulations.Models.DescGenerator.Department.Rpn.Report;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using ZalneTro.Abstractions.Abstract;
using RpnReportTransactionType = ZalneTro.Departments.RPN.DocFlow.Report.TransactionType;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Regulation.GeneratorDescTests
{
	public class RpnDescGeneratorTester : BaseInitRegulation
	{
		[Test]
		public async Task BuildFileDesc_Success()
		{
			await ScopedServiceProvider(async serviceProvider =>
			{

				IDescFileInfoGeneratorFactory descFileInfoGeneratorFactory = serviceProvider.GetService<IDescFileInfoGeneratorFactory>();

				Assert.IsNotNull(descFileInfoGeneratorFactory);

				// The RPN report enum value is cast to the shared TransactionType before the
				// factory lookup.
				var generatorReport = descFileInfoGeneratorFactory.GetGenerator((TransactionType)RpnReportTransactionType.ReportRPN);

				Assert.IsNotNull(generatorReport);

				// Unlike the FSS and statistics tests, no Year is set here; the RPN support
				// description carries the form name, the period and an OrgInfo with tax
				// identifiers and the organisation name.
				CommonDescFileInfo rpnData = new CommonDescFileInfo
				{
					SupportInfo = new RpnReportSupportDescription
					{
						FormName = "ОтчетРПН",
						Period = "0",
						OrgInfo = new OrgInfo { Inn = "7813263591", Kpp = "781301001", OrgName = "Общество с ограниченной ответственностью Пример" }
					}
				};

				var docZip = await generatorReport.GenerateDescFileInfo(rpnData);

				Assert.IsNotNull(docZip);
				Assert.IsNotEmpty(docZip.OriginalFileName);
				Assert.AreEqual(docZip.IsDocCompress, false);
				Assert.IsNotEmpty(docZip.ContentType);
			});
		}
	}
}
