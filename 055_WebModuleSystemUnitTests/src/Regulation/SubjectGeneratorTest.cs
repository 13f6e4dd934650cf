/*
 * Resolves ISubjectGeneratorFactories from the application provider and checks that it gives a
 * non-empty subject for the RPN report transaction type and document type pair.
 */
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using NUnit.Framework;
using ZalneTro.Departments;
using ZalneTro.Departments.RPN.DocFlow.Report;
using WebModuleSystem.UnitTests.Base;
using ReportTransactionType = ZalneTro.Departments.RPN.DocFlow.Report.TransactionType;
using ReportDocumentType = ZalneTro.Departments.RPN.DocFlow.Report.DocumentType;

namespace WebModuleSystem.UnitTests.Regulation
{
    public class SubjectGeneratorTest : BaseInitRegulation
    {
        [Test]
        public void TestFactoryOf()
        {
            var factory = AppProvider.GetService<ISubjectGeneratorFactories>();
            Assert.IsNotNull(factory);

            Assert.IsNotEmpty(factory.GenerateSubject(ReportTransactionType.ReportRPN,
                ReportDocumentType.ReportRPN));
        }
    }
}
