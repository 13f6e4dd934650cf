/*
 * Runs signature checks and SOAP signing by turning each request into a JSON object that carries
 * the crypto settings, passing it to the native universal method through CryptoAxProxy, and
 * reading the reply back. Every public operation goes through UseAndCheckUneversalMethod. That
 * helper first reads the reply as an ErrorDesc and throws if it reports a failure; otherwise it
 * reads the same reply as the requested result type. Document content moves through
 * _cryptoSupport: file-string references are turned into base64 before the call, and signed output
 * is saved back to the file provider. Each failure is logged in the helper and again in the public
 * method, then rethrown.
 */
using System;
using System.Linq;
using CommonModule.Interfaces.Input.SignSoapData;
using CommonModule.Interfaces.MsgInterfaces.Crypto;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CryptoOperations.CryptoAxPlugin.Model.Dto;
using CryptoOperations.CryptoAxPlugin.Support;
using CryptoOperations.Interfaces;
using CryptoOperations.Interfaces.Support;
using Helper.Static.Serialization;
using Logger.Interfaces;
using MessageBroker.Messages.Dto.PackageDesc.Crypto;
using Settings.Interfaces;

namespace CryptoOperations.CryptoAxPlugin
{
    public class CryptoAxCrypto : ICryptoOperations
    {
        private readonly ILogger<CryptoAxCrypto> _logger;
        private readonly IAppSettings _appSettings;
        private readonly ICryptoSupport _cryptoSupport;

        public CryptoAxCrypto(ILogger<CryptoAxCrypto> logger, IAppSettings appSettings, ICryptoSupport cryptoSupport)
        {
            _logger = logger;
            _appSettings = appSettings;
            _cryptoSupport = cryptoSupport;
        }

        /// <inheritdoc />
        public ICheckSignResult VerifySignSoapXml(IDoc docInfo)
        {
            try
            {
                var info = new VerifySignSoap(_appSettings.CryptoSettings)
                {
                    ContentB64 = _cryptoSupport.GetContentInBase64FromFileStr(docInfo.UnpactedSourceContent)
                };
                return UseAndCheckUneversalMethod<CheckSignResult>(info);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при попытке проверить подпись методом VerifySignatureSOAP");
                throw;
            }
        }

        /// <inheritdoc />
        public ICheckSignResult VerifySignDetachXml(IDoc docInfo)
        {
            try
            {
                // A null list and an empty list are both rejected with the same message, so the
                // code below can assume at least one detached signature.
                if (docInfo.SignDocs == null)
                {
                    throw new Exception("Не найдено информации об открепленных подписях!");
                }

                if (!docInfo.SignDocs.Any())
                {
                    throw new Exception("Не найдено информации об открепленных подписях!");
                }

                // A single signature takes a direct path: one native call whose result is returned
                // as is.
                if (docInfo.SignDocs.Count() == 1)
                {
                    var inputInfo = new MrCheckSignInfo(_appSettings.CryptoSettings)
                    {
                        Content = _cryptoSupport.GetContentInBase64FromFileStr(docInfo.UnpactedSourceContent),
                        SgnContent = _cryptoSupport.GetContentInBase64FromFileStr(docInfo.SignDocs.FirstOrDefault())
                    };
                    return UseAndCheckUneversalMethod<CheckSignResult>(inputInfo);
                }

                // With several signatures, the content is converted to base64 once and reused for
                // every call. The first result becomes the accumulator, and each later result only
                // adds its SgnsInfo to it. For example, three signature documents make three
                // native calls and return one result holding the signer info from all three.
                CheckSignResult finallyResult = null;
                var content = _cryptoSupport.GetContentInBase64FromFileStr(docInfo.UnpactedSourceContent);
                foreach (var sign in docInfo.SignDocs)
                {
                    var inputInfo = new MrCheckSignInfo(_appSettings.CryptoSettings)
                    {
                        Content = content,
                        SgnContent = _cryptoSupport.GetContentInBase64FromFileStr(sign)
                    };
                    if (finallyResult == null)
                    {
                        finallyResult = UseAndCheckUneversalMethod<CheckSignResult>(inputInfo);
                    }
                    else
                    {
                        finallyResult.AddNewSgnsInfo(UseAndCheckUneversalMethod<CheckSignResult>(inputInfo).SgnsInfo);
                    }
                }
                // The loop runs at least twice here, so finallyResult has been assigned by the
                // first iteration.
                return finallyResult;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при проверке Detach подписи для документа [" + docInfo.OriginalFileName + "]");
                throw;
            }
        }

        /// <inheritdoc />
        public void SignSoap(ISignSoapData signSoapData, IDoc docInfo)
        {
            try
            {
                // A missing data object and a missing signer list both fail with the same message
                // before any content is read.
                if (signSoapData == null)
                {
                    throw new Exception("Ожидплось что данные о подписантах для soap найдены и заполнены!");
                }

                if (signSoapData.XmlSigners == null)
                {
                    throw new Exception("Ожидплось что данные о подписантах для soap найдены и заполнены!");
                }

                // Signing reads OriginalContent, while the verify methods read
                // UnpactedSourceContent.
                var soapModel = new SignSoapInputDto(signSoapData.XmlSigners, _appSettings.CryptoSettings)
                {
                    ContentB64 = _cryptoSupport.GetContentInBase64FromFileStr(docInfo.OriginalContent)
                };
                var result = UseAndCheckUneversalMethod<SignResult>(soapModel);
                // The signed result replaces UnpactedSourceContent, which is the field
                // VerifySignSoapXml reads.
                docInfo.UnpactedSourceContent = _cryptoSupport.SaveContentToFileProvider(result.SignContent);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при попытке подписать методом SignSoap");
                throw;
            }
        }

        private TDestination UseAndCheckUneversalMethod<TDestination>(object operatInfo) where TDestination : class
        {
            // The request is serialized before the try block so the catch can include the request
            // JSON in its log entry.
            var jsonString = JsonSerializationHelper.JsonSerialize(operatInfo, true);
            try
            {
                _logger.LogTrace($"Пришли в место работы крипты с данными [" + jsonString + "]");
                var resultJson = CryptoAxProxy.UneversalMethod(jsonString);
                _logger.LogTrace($"Результат работы крипты [" + resultJson + "]");
                var errInfo = JsonSerializationHelper.JsonDeserialize<ErrorDesc>(resultJson);
                // Success needs both an empty error text and a zero number. For example, a reply
                // of {"number":5} with no error text still throws.
                if (!string.IsNullOrEmpty(errInfo.Error) || errInfo.Number != 0)
                {
                    throw new Exception($"При работе с криптографией произошла ошибка c кодом [{errInfo.Number}] [{errInfo.Error}] ");
                }
                // The same reply string is deserialized a second time, this time into the caller's
                // result type.
                return JsonSerializationHelper.JsonDeserialize<TDestination>(resultJson);
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Не предвиденная ошибка при работе с запросом [" + jsonString + "]");
                throw;
            }
        }

    }
}
