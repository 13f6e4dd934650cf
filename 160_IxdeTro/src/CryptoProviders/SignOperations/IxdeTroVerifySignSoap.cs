/*
 * Verifies XML signatures carried in a SOAP envelope, and removes the envelope header for
 * detaching. Verify loads the document and, for each xmldsig Signature, finds the referenced body
 * element, the digest, the signature value and the signer certificate stored in a WS-Security
 * BinarySecurityToken. The body digest is recomputed through XmlSignHelper and must match. The
 * canonical SignedInfo is then hashed with the native API and checked against the certificate's
 * public key, using a provider type and hash algorithm that CryptParamSelector picks from the
 * certificate. Each checked signature becomes a Signer holding the certificate and the outcome,
 * and all of them are returned in one VerifyResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.Xml;
using System.Xml;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Helper;
using IxdeTro.Interface;
using IxdeTro.Interface.Data.CheckSignDto;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using IxdeTro.InternalInterfaces.Enums;
using IxdeTro.Model;
using static NativeLibs.Interfaces.CommonObject.CryptAcquireContextFlags;
using static IxdeTro.Helper.LoggerHelper;

namespace IxdeTro.CryptoProviders.SignOperations;

/// <summary>
/// Проверка подписи документа SOAP
/// </summary>
internal class IxdeTroVerifySignSoap : IIxdeTroVerifySignSoap
{
    /// <summary>
    /// Native calls for the provider, hashing, key import and signature check; its GetLastError
    /// fills the exceptions thrown after failed calls.
    /// </summary>
    private readonly ITxCryptoNativeApi _cryptoNativeApi;
    private readonly ICryptHelper _cryptHelper;
    /// <summary>
    /// Passed to every native call and helper that opens a provider.
    /// </summary>
    private readonly ITxCryptoTokenLogon _tokenLogon;
    /// <summary>
    /// Wraps the native certificate context into the certificate returned in each Signer.
    /// </summary>
    private readonly IX509CertificateFactory _certFactory;
    private readonly ILoggerAdapter _logger;

    //**************************************************************************************
    // Constructor.
    //**************************************************************************************
    public IxdeTroVerifySignSoap(
        ITxCryptoNativeApi cryptoNativeApi,
        ICryptHelper cryptHelper,
        ITxCryptoTokenLogon tokenLogon,
        IX509CertificateFactory certFactory,
        ILoggerAdapter logger)
    {
        _cryptoNativeApi = cryptoNativeApi;
        _cryptHelper = cryptHelper;
        _tokenLogon = tokenLogon;
        _certFactory = certFactory;
        _logger = logger;
    }
        
    //**************************************************************************************
    // Public methods.
    //**************************************************************************************
    /// <summary>
    /// Проверить подпись в отсоединенном контейнере.
    /// </summary>
    /// <param name="signedContent">Контейнер подписанных данных</param>
    /// <param name="unpackContent">Подписанные данные</param>
    /// <returns>Результат проверки подписи</returns>
    public IVerifyResult Verify(Stream signedContent, Stream unpackContent)
    {
        // Detached SOAP signatures are not handled: this overload always throws.
        throw LogException(new IxdeTroException(ErrorCodes.FunctionalityNotSupported), _logger);
    }

    /// <summary>
    /// Проверить подпись в присоединенном контейнере.
    /// </summary>
    /// <param name="signedContent">Контейнер подписанных данных. Сами данные извлекаются из контейнера.</param>
    /// <returns>Результат проверки подписи</returns>
    public IVerifyResult Verify(Stream signedContent)
    {
        // Whitespace is preserved because the digest covers the exact text, and normalizing it
        // would change the hash. The null resolver stops loading from fetching external resources
        // named in the document.
        var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
        try
        {
            doc.Load(signedContent);
        }
        catch (SystemException ex)
        {
            // Load errors sit outside the main try, so they keep the InvalidXmlDoc code instead of
            // being rewrapped below.
            throw LogException(
                new IxdeTroException(
                    ex,
                    ErrorCodes.InvalidXmlDoc,
                    $"Некорректный документ xml [{ex}]"), _logger);
        }

        try
        {
            var root = doc.DocumentElement;
            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            // These prefixes serve only the XPath queries below and need not match the prefixes
            // used in the document; only the namespace URIs must agree.
            nsmgr.AddNamespace("S", "http://schemas.xmlsoap.org/soap/envelope/");
            nsmgr.AddNamespace("wsu", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
            nsmgr.AddNamespace("xmldsig", "http://www.w3.org/2000/09/xmldsig#");
            nsmgr.AddNamespace("wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");

            var signNodeList = doc.SelectNodes("//xmldsig:Signature", nsmgr);
            // A document with no Signature element is rejected. Every Signature found is handled
            // in turn, so several signatures give several signers.
            if (signNodeList != null && signNodeList.Count == 0)
            {
                throw LogException(
                    new TxArgumentException("Не удалось найти информацию о подписи"), 
                    _logger);
            }

            var signers = new List<ISigner>();

            if (signNodeList != null)
                foreach (XmlNode currentSignNode in signNodeList)
                {
                    var signNode = currentSignNode.SelectSingleNode("xmldsig:SignedInfo", nsmgr);
                    if (signNode == null)
                    {
                        throw LogException(
                            new TxArgumentException("Не удалось найти информацию о подписи"), _logger);
                    }

                    // Only the first Reference of each SignedInfo is checked.
                    var bodyDataReference = signNode.SelectSingleNode("xmldsig:Reference", nsmgr);
                    if (bodyDataReference == null)
                    {
                        throw LogException(new TxArgumentException("Не удалось найти ссылку на подписанные данные"),
                            _logger);
                    }

                    // A Reference without attributes is skipped, so that signature adds no Signer.
                    if (bodyDataReference.Attributes == null) continue;
                    // Cuts the first character of the URI, so "#body-1" yields the id "body-1".
                    var bodyId = bodyDataReference.Attributes["URI"].InnerText.Substring(1,
                        bodyDataReference.Attributes["URI"].InnerText.Length - 1);

                    var hashNode = bodyDataReference.SelectSingleNode("xmldsig:DigestValue", nsmgr);
                    if (hashNode == null)
                    {
                        throw LogException(new TxArgumentException("Не удалось найти хэш данных в документе"), _logger);
                    }

                    if (root == null) continue;
                    // Matches an element carrying any attribute whose local name is Id with that
                    // value, in any namespace, so both wsu:Id and a plain Id match. The first such
                    // element in document order is used.
                    var bodyNode = root.SelectSingleNode($"//*[@*[local-name() = 'Id'] = '{bodyId}']", nsmgr);

                    var signValueNode = currentSignNode.SelectSingleNode("xmldsig:SignatureValue", nsmgr);
                    if (signValueNode == null)
                    {
                        throw LogException(
                            new TxArgumentException("Не удалось найти значение подписи в документе"), _logger);
                    }

                    // Reads the key-info reference URI and cuts its first character. The result
                    // must equal both the Security header's S:actor and the token's wsu:Id; a
                    // token stored under a different actor is not found.
                    var binarySecurityTokenReferenceNode =
                        currentSignNode.SelectSingleNode(
                            "xmldsig:KeyInfo/wsse:SecurityTokenReference/wsse:Reference/@URI", nsmgr);

                    var binarySecurityTokenReference = binarySecurityTokenReferenceNode.InnerText.Substring(
                        1,
                        binarySecurityTokenReferenceNode.InnerText.Length - 1);
                    var binarySecurityTokenNode = root.SelectSingleNode(
                        $"/S:Envelope/S:Header/wsse:Security[@S:actor='{binarySecurityTokenReference}']/wsse:BinarySecurityToken[@wsu:Id='{binarySecurityTokenReference}']",
                        nsmgr);
                    if (binarySecurityTokenNode == null)
                    {
                        throw LogException(new TxArgumentException("Не удалось найти сертификат подписанта в документе"),
                            _logger);
                    }

                    // The signature bytes are reversed because the CryptoAPI-style verify call
                    // takes them in little-endian order, the reverse of the order stored in the
                    // XML.
                    var signValue = Convert.FromBase64String(signValueNode.InnerText);
                    Array.Reverse(signValue);

                    var certContext = Convert.FromBase64String(binarySecurityTokenNode.InnerText);
                    // The DER certificate becomes a native certificate context. Its CERT_INFO is
                    // reached through the context's pCertInfo pointer and supplies the algorithm
                    // identifiers and the public key.
                    var hCertContext = _cryptHelper.CreateCertFromByteArray(certContext);
                    var certInfo = (CERT_INFO)Marshal.PtrToStructure(
                        ((CERT_CONTEXT)Marshal.PtrToStructure(hCertContext.DangerousGetHandle(),
                            typeof(CERT_CONTEXT))).pCertInfo, typeof(CERT_INFO));

                    var cryptParamSelector = new CryptParamSelector();
                    // Picks the provider type and the hash algorithm from the certificate; the
                    // body digest and the SignedInfo hash both use this algorithm.
                    cryptParamSelector.InitializeCryptParams(certInfo);

                    var hProv = new SafeCryptProvHandle();
                    // A verify-only context with no key container is enough, since only a public
                    // key is imported.
                    if (
                        _cryptoNativeApi.CryptAcquireContext(ref hProv,
                            null,
                            null,
                            cryptParamSelector.ProvType,
                            CRYPT_VERIFYCONTEXT,
                            _tokenLogon)
                        == false)
                    {
                        throw LogException(
                            new CryptoProviderNotFoundException(_cryptoNativeApi.GetLastError), _logger);
                    }

                    using (hProv)
                    {
                        // Создание нового документа.
                        var recreatedDoc = new XmlDocument { PreserveWhitespace = true };
                        // The body element is copied into a document of its own, so its digest is
                        // computed apart from the envelope.
                        recreatedDoc.LoadXml(bodyNode.OuterXml);

                        var xmlSignHelper = new XmlSignHelper(_cryptoNativeApi, _tokenLogon, _logger);
                        var bodyHash = Convert.ToBase64String(
                            xmlSignHelper.CalculateBodyHash(
                                recreatedDoc, XmlDocType.Soap, cryptParamSelector.HashAlgorithm
                            )
                        );

                        // This is a text comparison: DigestValue must equal the Base64 of the
                        // computed digest character for character. A mismatch throws instead of
                        // producing a Signer marked invalid.
                        if (!bodyHash.Equals(hashNode.InnerText))
                        {
                            throw LogException(new TxArgumentException("Хэши не совпадают"), _logger);
                        }

                        // The signature covers the canonical form of SignedInfo, not its raw text,
                        // so SignedInfo is canonicalized before hashing.
                        var signInfo = XmlSignHelper.CanonicalizeSignedInfo(signNode, nsmgr);

                        if (
                        _cryptoNativeApi.CryptCreateHash(hProv,
                            cryptParamSelector.HashAlgorithm,
                            SafeKeyHandle.InvalidHandle,
                            0,
                            out var signHash)
                        == false)
                        {
                            throw LogException(
                                new IxdeTroException(ErrorCodes.ProcessDataObjectFail,
                                    "Ошибка создания объекта-хэша.",
                                    _cryptoNativeApi.GetLastError), _logger);
                        }

                        bool retVal;
                        // The hash handle is released on leaving this block, before the provider
                        // handle it was created from.
                        using (signHash)
                        {
                            if (_cryptoNativeApi.CryptHashData(signHash, signInfo, signInfo.Length, 0) == false)
                            {
                                throw LogException(new IxdeTroException(ErrorCodes.HashDataFailed,
                                    "Ошибка хэширования данных", _cryptoNativeApi.GetLastError), _logger);
                            }

                            var key = new SafeKeyHandle();
                            // The import call takes a pointer, so the public key info struct is
                            // copied into unmanaged memory. The finally frees that memory even
                            // when the import throws.
                            var ptrPublicKeyInfo =
                                Marshal.AllocHGlobal(Marshal.SizeOf(certInfo.SubjectPublicKeyInfo));
                            try
                            {
                                Marshal.StructureToPtr(certInfo.SubjectPublicKeyInfo, ptrPublicKeyInfo, false);
                                var keyChecked = _cryptoNativeApi.CryptImportPublicKeyInfo(hProv,
                                    MsgEncodingType.X509_ASN_ENCODING | MsgEncodingType.PKCS_7_ASN_ENCODING,
                                    ptrPublicKeyInfo, ref key);
                                if (keyChecked == false)
                                {
                                    throw LogException(new IxdeTroException(ErrorCodes.SignatureProcessingFailed,
                                        "Ошибка получения открытого ключа подписанта",
                                        _cryptoNativeApi.GetLastError), _logger);
                                }

                                using (key)
                                {
                                    // A false result is not an error here: it is recorded in the
                                    // Signer, whereas failures in the steps above throw.
                                    retVal = _cryptoNativeApi.CryptVerifySignature(signHash, signValue,
                                        signValue.Length,
                                        key, null, CryptSignAndVerifyHashFlags.None);
                                }
                            }
                            finally
                            {
                                Marshal.FreeHGlobal(ptrPublicKeyInfo);
                            }
                        }

                        // Built from the same native context that supplied the public key.
                        var certificate = _certFactory.Create(hCertContext);

                        signers.Add(new Signer(certificate, retVal));
                    }
                }

            // If every signature was skipped by the continue checks, the result holds an empty
            // signer list.
            return new VerifyResult(signers);
        }
        catch (Exception ex)
        {
            // Every failure inside the try, including the argument exceptions thrown above, is
            // rewrapped with the SignatureHashValueVerificationFailed code, with the original as
            // the inner exception.
            throw LogException(
                new IxdeTroException(ex, ErrorCodes.SignatureHashValueVerificationFailed,
                    $"Ошибка при проверке подписи [{ex}]"), _logger);
        }
    }

    /// <summary>
    /// Отсоединить подпись
    /// </summary>
    /// <param name="signStream">Подписанный поток</param>
    /// <param name="dataStream">Поток без подписи</param>
    public void DetachSignSoap(Stream signStream, Stream dataStream)
    {
        // Whitespace is not preserved, since the output is not verified here; insignificant
        // whitespace may differ in the saved copy.
        var doc = new XmlDocument { XmlResolver = null };
        try
        {
            doc.Load(signStream);
        }
        catch (SystemException ex)
        {
            throw LogException(
                new IxdeTroException(
                    ex,
                    ErrorCodes.InvalidXmlDoc,
                    $"Некорректный документ xml [{ex}]"), _logger);
        }

        // Looks for Header in the root element's namespace, which for a SOAP envelope is the
        // envelope namespace. Only the first match is removed; with none, the document is saved
        // unchanged.
        XmlNodeList nl = doc.GetElementsByTagName("Header", doc.DocumentElement.NamespaceURI);
        if (nl.Count > 0)
        {
            XmlNode node = nl[0];
            node.ParentNode.RemoveChild(node);
        }

        doc.Save(dataStream);
    }
}
