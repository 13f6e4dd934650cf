/*
 * Common base for FSS support-description generators. Each subclass names the transaction type it
 * serves and a document-type label, and GenerateData fills an FssSupportDescription from the main
 * document's dictionary. TransactionSupportDescGeneratorFactory keys generators like these by
 * SupportTransactionType.
 */
using OnlineMK.Models.Out.Dict;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription;
using EdoHandler.Regulations.Models.DescGenerator.Department.Fss;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using Config.Interfaces;
using static MK.ResultAdapter.Const.MkFlagsConst;
using static MK.ResultAdapter.MkResultDtoDictionaryExtension;

namespace EdoHandler.MessageHandler.Preparer.Description.FssDescriptionGenerators
{
    internal abstract class BaseFssSupportDescGenerator : ITransactionSupportDescGenerator
    {
        /// <summary>
        /// Supplies the fallback program name, ProductInfo.CommonDesc, when the dictionary holds no
        /// FcVersProg value.
        /// </summary>
        private readonly IWebAppConfig _webAppConfig;
        public abstract TransactionType SupportTransactionType { get; }

        /// <summary>
        /// Subclass hook that returns the Type label. Subclasses may read the dictionary, as
        /// ReportSupportDescGenerator does.
        /// </summary>
        protected abstract string GetDocumentType(Dictionary mainDicDoc);

        protected BaseFssSupportDescGenerator(IWebAppConfig webAppConfig)
        {
            _webAppConfig = webAppConfig;
        }

        public object GenerateData(IContainer container, Dictionary mainDicDoc)
        {
            // A non-empty FcRnsDopNum value is used as Rns instead of FcRns. In the same way, a
            // non-empty FcVersProg value replaces the configured product description.
            var rnsDop = mainDicDoc.FirstOrDefaultTx(FcRnsDopNum);
            var nameProgram = mainDicDoc.FirstOrDefaultTx(FcVersProg);

            // Type comes from the subclass hook. The other fields are copied from the dictionary
            // by key without further checks.
            return new FssSupportDescription
            {
                Type = GetDocumentType(mainDicDoc),
                FormName = mainDicDoc.FirstOrDefaultTx(ReportName),
                Rns = !string.IsNullOrEmpty(rnsDop) ? rnsDop : mainDicDoc.FirstOrDefaultTx(FcRns),
                Kps = mainDicDoc.FirstOrDefaultTx(FcNoCodeFinal),
                Period = mainDicDoc.FirstOrDefaultTx(ReportPeriod),
                FormatVersion = mainDicDoc.FirstOrDefaultTx(FormatVersion),
                NameProgram = !string.IsNullOrEmpty(nameProgram) ? nameProgram : _webAppConfig.ProductInfo.CommonDesc,
                Upoln = mainDicDoc.FirstOrDefaultTx(FcFssUpolnCode),
                UpolnDoc = mainDicDoc.FirstOrDefaultTx(FcFssUpolnDoc)
            };
        }
    }
}
