/*
 * Builds the description of which parts of a SOAP message to sign and with which thumbprint.
 * SignDataAboutSoap first validates the input with CheckInputData. It then walks
 * FindedInternalData and, for every key also found in SourceDataAboutInputData, adds one XmlSigner
 * carrying the actor text, the target block id and the thumbprint from the dictionary. Any
 * exception, validation ones included, is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonModule.Interfaces.Input.SignSoapData;
using Logger.Interfaces;
using MessageBroker.Messages.Dto.PackageDesc.Input.Crypto;
using TransactionBuilder.Interfaces.Dto.AppendData;
using TransactionBuilder.Interfaces.Filler;

namespace TransactionBuilder.DocInfoFillers
{
    /// <summary>
    /// Класс реализующий наполнение информации для подписи SOAP
    /// </summary>
    public class SoapDataFiller : ISoapDataFiller
    {
        /// <summary>
        /// Used only to record failures of SignDataAboutSoap.
        /// </summary>
        private readonly ILogger<SoapDataFiller> _logger;
        public SoapDataFiller(ILogger<SoapDataFiller> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Наполнить информацию для подписи SOAP
        /// </summary>
        /// <param name="dataForFill"></param>
        /// <returns></returns>
        public ISignSoapData SignDataAboutSoap(IDataForSoapFiller dataForFill)
        {
            try
            {
                CheckInputData(dataForFill);
                var xmlSignersData = new List<IXmlSigner>();
                var block = new StringBuilder();

                // Keys absent from the dictionary are skipped without error; with the single-entry
                // rule in CheckInputData, at most one distinct key can match.
                foreach (var findedInternalDat in dataForFill.FindedInternalData)
                {
                    //проверка входных данных (поиск найденных подстрок по ключу)
                    if (dataForFill.SourceDataAboutInputData.TryGetValue(findedInternalDat, out var thumbprintData))
                    {
                        // Actor is the prefix followed by the key, so prefix "p/" and key "k" give
                        // "p/k".
                        block.Append(dataForFill.ActorPrefix);
                        block.Append(findedInternalDat);
                        xmlSignersData.Add(new XmlSigner
                        {
                            Actor = block.ToString(),
                            Id = dataForFill.IdAboutBlock,
                            Thumb = thumbprintData
                        });
                    }
                }

                return new SignSoapData
                {
                    XmlSigners = xmlSignersData
                };
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при заполнении информации для soap подписи!");
                // The bare throw keeps the original exception and its stack trace after logging.
                throw;
            }

        }

        /// <summary>
        /// Проверка данных для подписи soap 
        /// </summary>
        /// <param name="dataForFill"></param>
        private void CheckInputData(IDataForSoapFiller dataForFill)
        {
            if (dataForFill == null)
            {
                throw new Exception("Данных для заполнения не найдено!");
            }

            if (string.IsNullOrEmpty(dataForFill.ActorPrefix))
            {
                throw new Exception("Префикса значений для Actor не найдено!");
            }

            if (dataForFill.FindedInternalData == null)
            {
                throw new Exception("Не найдено внутренних данных для заполнения!");
            }

            // An empty key list is rejected just like a null one.
            if (!dataForFill.FindedInternalData.Any())
            {
                throw new Exception("Не найдено внутренних данных для заполнения!");
            }

            if (dataForFill.SourceDataAboutInputData == null)
            {
                throw new Exception("Не передано данных об отпечатках!");
            }

            // Exactly one thumbprint entry is required; zero or several entries throw, with the
            // actual count in the message.
            if (dataForFill.SourceDataAboutInputData.Count != 1)
            {
                throw new Exception($"Инфомация переданная из вне об отпечатках не корректна [{dataForFill.SourceDataAboutInputData.Count}] требуется строго одно значение!");
            }

            // The block id becomes the Id of every signer, so it must be non-empty.
            if (string.IsNullOrEmpty(dataForFill.IdAboutBlock))
            {
                throw new Exception("Не задан блок для подписи!");
            }
        }
    }
}
