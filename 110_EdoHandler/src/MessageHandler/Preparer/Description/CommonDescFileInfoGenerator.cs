/*
 * Builds the common description info for a container. It picks a supporting-data generator by the
 * package's transaction type. It then pairs the reporting year, read from the main document
 * dictionary, with the data that generator produces from the container and the same dictionary.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription;
using EdoHandler.Regulations.Models.DescGenerator;
using MK.ResultAdapter;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using OnlineMK.Models.Out.Dict;
using MkFlagsConst = MK.ResultAdapter.Const.MkFlagsConst;

namespace EdoHandler.MessageHandler.Preparer.Description
{
    internal class CommonDescFileInfoGenerator: ICommonDescFileInfoGenerator
    {
        private readonly ITransactionSupportDescGeneratorFactory _repSupDataGeneratorsFactory;
        public CommonDescFileInfoGenerator(ITransactionSupportDescGeneratorFactory repSupDataGeneratorsFactory)
        {
            _repSupDataGeneratorsFactory = repSupDataGeneratorsFactory;
        }
        public CommonDescFileInfo Get(IContainer container, Dictionary mainDictOfDoc)
        {
            // The generator is chosen on each call, so one instance serves containers of any
            // transaction type.
            var supportInfoGenerator = _repSupDataGeneratorsFactory.GetGenerator(container.Package.TransactionType);
            return new CommonDescFileInfo
            {
                Year = mainDictOfDoc.FirstOrDefaultTx(MkFlagsConst.ReportingYear), 
                SupportInfo = supportInfoGenerator.GenerateData(container, mainDictOfDoc)
            };
        }
    }
}
