/*
 * Produces a generated header for a message. The package's transaction type gives the department
 * type, and the factory returns that department's generator. The header data generator first turns
 * the incoming IHeaderData into the description this generator takes.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Header;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.HeaderGenerator;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace EdoHandler.MessageHandler.Preparer
{
    internal class HeaderGeneratorAdapter : IHeaderGeneratorAdapter
    {
        private readonly IHeaderDataGenerator _headerDataGenerator;
        private readonly IHeaderGeneratorFactories _headerGeneratorFactories;

        public HeaderGeneratorAdapter(IHeaderGeneratorFactories headerGeneratorFactories, 
            IHeaderDataGenerator headerDataGenerator)
        {
            _headerGeneratorFactories = headerGeneratorFactories;
            _headerDataGenerator = headerDataGenerator;
        }

        public HeaderGeneratedResult Generate(IHeaderData headerData)
        {
            // The department, not the exact transaction type, decides which generator is used, so
            // all transactions of one department share a generator.
            var departmentType = headerData.Container.Package.TransactionType.GetDepartmentType();
            
            return _headerGeneratorFactories.CreateGenerator(departmentType)
                .Generate(_headerDataGenerator.GetHeaderDescription(headerData));
        }
    }
}
