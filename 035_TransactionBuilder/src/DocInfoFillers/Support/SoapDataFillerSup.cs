using System.Collections.Generic;
using CommonModule.Interfaces.Input.SignSoapData;
using TransactionBuilder.Dto;
using TransactionBuilder.Interfaces.Filler;

namespace TransactionBuilder.DocInfoFillers.Support
{
    /// <summary>
    /// Класс поддержки заполнения информации для подписи Soap
    /// </summary>
    public static class SoapDataFillerSup
    {
        /// <summary>
        /// Заполняет информацию о подлежащей подписи soap
        /// </summary>
        /// <param name="soiaDataFiller"></param>
        /// <param name="sourceActorInfo">данные о отпечатке</param>
        /// <param name="bodyid"></param>
        /// <param name="findedInternalData">перечисление ключей найденных внутренних данных для использования при поиске внешних</param>
        /// <returns></returns>
        public static ISignSoapData BuildSoapSignData(this ISoapDataFiller soiaDataFiller, 
            Dictionary<string, string> sourceActorInfo,
            string bodyid,
            List<string> findedInternalData)
        {
            // The actor prefix is fixed to the recipient actor, and each signer's Actor is this
            // prefix plus a matched key. sourceActorInfo must hold exactly one entry, or
            // SignDataAboutSoap throws.
            var soapSignData = new DataForSoapFiller()
            {
                ActorPrefix = "http://eln.fss.ru/actor/recipient/",
                FindedInternalData = findedInternalData,
                IdAboutBlock = bodyid,
                SourceDataAboutInputData = sourceActorInfo
            };

            // Exceptions from SignDataAboutSoap are not caught here.
            return soiaDataFiller.SignDataAboutSoap(soapSignData);
        }
    }
}
