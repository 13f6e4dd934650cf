/*
 * Internal IBaseInfoForPreparing implementation that receives the transaction type and main
 * document Dictionary through its constructor; neither is checked for null, and both stay settable
 * afterwards.
 */
using EdoHandler.MessageHandler.Interface.Models.DocumentPraparer;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Models.DocumentPraparer
{
    class BaseInfoForPreparing : IBaseInfoForPreparing
    {
        public BaseInfoForPreparing(TransactionType transType, Dictionary mainDocDictionary)
        {
            TransactionType = transType;
            MainDocumentDictionary = mainDocDictionary;
        }
        public TransactionType TransactionType { get; set; }

        public Dictionary MainDocumentDictionary { get; set; }
    }
}
