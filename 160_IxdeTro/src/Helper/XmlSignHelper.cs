/*
 * Builds an XML-DSig signature over an XML document with GOST algorithms through a native crypto
 * API, plus two related XML helpers. SignXml gets the certificate's private key and reads the
 * certificate structures to choose a hash algorithm. It then hashes a canonicalized copy of the
 * document, puts that digest into a SignedInfo element, and canonicalizes and signs SignedInfo.
 * The signature value and key information go into a Signature element, which the Soap type further
 * wraps in a WS-Security header. The steps must run in this order, because the body digest is part
 * of the SignedInfo bytes that get signed. Other members build an XML-Encryption template carrying
 * a certificate and canonicalize an existing SignedInfo together with its inherited namespaces.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Helper.Static;
using IxdeTro.InternalInterfaces;
using IxdeTro.InternalInterfaces.Enums;
using IxdeTro.Interface.Exceptions;
using IxdeTro.Model;
using NativeLibs.Interfaces.CommonObject.CommonStructure;

/// <summary>
/// Содержит вспомогательные функции для работы в СтПодписьXML
/// </summary>
namespace IxdeTro.Helper;

class XmlSignHelper : IXmlSignHelper
{
    /// <summary>
    /// Provider hash ids that GetAlgoMethod maps to the 2012 URI pairs; any other id from
    /// CryptParamSelector gets the 2001 pair.
    /// </summary>
    const int CALG_GR3411_2012_256 = 0x8021;
    const int CALG_GR3411_2012_512 = 0x8022;

    /// <summary>
    /// Native API for key acquisition, hashing and signing. The token logon is handed to key
    /// acquisition and to HashHelper, and the logger records every exception before it is thrown.
    /// </summary>
    readonly ITxCryptoNativeApi _cryptoNativeApi;
    readonly ITxCryptoTokenLogon _tokenLogon;
    readonly ILoggerAdapter _logger;

    public XmlSignHelper(ITxCryptoNativeApi cryptoNativeApi, ITxCryptoTokenLogon tokenLogon, ILoggerAdapter logger)
    {
        _cryptoNativeApi = cryptoNativeApi;
        _tokenLogon = tokenLogon;
        _logger = logger;
    }

    /// <summary>
    /// Returns an element owned by a new XmlDocument of its own, so callers must import it before
    /// inserting it. The copy taken by CalculateBodyHash means xmlDoc itself is not changed. For
    /// Soap, id becomes the Reference URI and actor becomes the token Id that the signature's
    /// KeyInfo points to.
    /// </summary>
    public XmlNode SignXml(XmlDocument xmlDoc, IntPtr certContext, XmlDocType docType, bool bSilentFlag, string id = "", string actor = "")
    {
        // The empty handle and callerFree are overwritten by CryptAcquireCertificatePrivateKey,
        // which reports through callerFree whether this method owns the handle.
        var hCryptProv = new SafeCryptProvHandle();
        var callerFree = true;
        uint provType = 1;
        // The cache flag lets the key handle be reused across calls, and the compare flag makes
        // acquisition fail when the certificate's public key does not match the private key.
        // Adding the silent flag makes acquisition fail rather than show a prompt.
        var flags = (int)(dwFlags.CRYPT_ACQUIRE_CACHE_FLAG
                    | dwFlags.CRYPT_ACQUIRE_COMPARE_KEY_FLAG);
        if (bSilentFlag) flags |= (int)dwFlags.CRYPT_ACQUIRE_SILENT_FLAG;

        if (!_cryptoNativeApi.CryptAcquireCertificatePrivateKey(certContext,
                 flags,
                 IntPtr.Zero,
                 ref hCryptProv,
                 ref provType,
                 ref callerFree,
                 _tokenLogon))
            throw new PrivateKeyNotFoundException(_cryptoNativeApi.GetLastError)
                  .LogException(_logger);

        // A cached handle stays owned by the certificate context and must not be released here.
        if (!callerFree) GC.SuppressFinalize(hCryptProv);

        // A using statement accepts a null expression and then disposes nothing, so the handle is
        // released only when this call owns it.
        using (callerFree ? hCryptProv : null)
        {
            // The managed copy still holds pointers (pCertInfo, pbCertEncoded) into native memory
            // that belongs to certContext, so that context must stay valid until this method
            // returns.
            var structCertContext = (CERT_CONTEXT)Marshal.PtrToStructure(certContext, typeof(CERT_CONTEXT));

            var structCertInfo = (CERT_INFO)Marshal.PtrToStructure(structCertContext.pCertInfo, typeof(CERT_INFO));
            var cryptParams = new CryptParamSelector();
            // The one HashAlgorithm value drives the body digest, the XML algorithm URIs and the
            // native hash object, which keeps the digest and the signature on the same algorithm
            // family.
            cryptParams.InitializeCryptParams(structCertInfo);

            // The digest is computed first because it ends up in SignedInfo's DigestValue, which
            // is the content that gets signed.
            var hash = CalculateBodyHash(xmlDoc, docType, cryptParams.HashAlgorithm);

            var signedInfoNode = CreateSignedInfoNode(hash,id, docType, cryptParams.HashAlgorithm); //digest
            // These exact bytes are what get signed; any change made to SignedInfo after this
            // point would no longer match SignatureValue.
            var signedInfoCanonicalizedBytes = GetCanonicalizeSignedInfo(signedInfoNode);

            // The hash object is created on the acquired provider, so CryptSignHash signs with
            // that certificate's key; no key handle is passed because this is a plain hash, not a
            // keyed one.
            if (!_cryptoNativeApi.CryptCreateHash(hCryptProv, cryptParams.HashAlgorithm, SafeKeyHandle.InvalidHandle, 0, out SafeHashHandle safeHashHandle))
                throw new IxdeTroException(ErrorCodes.CannotCreateHashObject, "Не удалось получить объект-хэш", _cryptoNativeApi.GetLastError)
                    .LogException(_logger);

            using (safeHashHandle)
            {
                var sign = CalculateSignature(safeHashHandle, signedInfoCanonicalizedBytes);

                // A DER copy of the certificate, embedded as X509Certificate only for
                // PlainWithoutSt; the Soap path copies it again from the same struct.
                var certBody = new byte[structCertContext.cbCertEncoded];
                Marshal.Copy(structCertContext.pbCertEncoded, certBody, 0, (int)structCertContext.cbCertEncoded);
                var signatureNode = CreateSignatureNode(signedInfoNode, sign, docType, certBody, actor);

                var result = signatureNode;
                // Only Soap wraps the signature in Security; every other type returns the bare
                // Signature element.
                if (docType == XmlDocType.Soap) result = CreateSecurityBlock(signatureNode, structCertContext, actor);

                return result;
            }
        }
    }
        
    /// <summary>
    /// Возвращает сертификат XML
    /// </summary>
    /// <param name="pCert">Сертификат пользователя</param>
    /// <returns>XML документ</returns>
    public XmlDocument GetEncryptBlock(CERT_CONTEXT pCert)
    {
        // Elements are created with no namespace and the namespaces are added as plain xmlns
        // attributes, so each node's NamespaceURI stays empty in the DOM and namespace-aware
        // lookups will not find them.
        var doc = new XmlDocument();
        var root = doc.CreateElement("EncryptedData");
        root.SetAttribute("xmlns", "http://www.w3.org/2001/04/xmlenc#");
        root.SetAttribute("Type", "http://www.w3.org/2001/04/xmlenc#Element");
        doc.AppendChild(root);

        var electMethod = doc.CreateElement("EncryptionMethod");
        electMethod.SetAttribute("Algorithm", "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gost28147");
        root.AppendChild(electMethod);

        var keyInfo = doc.CreateElement("KeyInfo");
        keyInfo.SetAttribute("xmlns", "http://www.w3.org/2000/09/xmldsig#");
        root.AppendChild(keyInfo);

        var encryptedKey = doc.CreateElement("EncryptedKey");
        encryptedKey.SetAttribute("xmlns", "http://www.w3.org/2001/04/xmlenc#");
        keyInfo.AppendChild(encryptedKey);

        var encryptMethod = doc.CreateElement("EncryptionMethod");
        encryptMethod.SetAttribute("Algorithm", "urn:ietf:params:xml:ns:cpxmlsec:algorithms:transport-gost2001");
        encryptedKey.AppendChild(encryptMethod);

        var keyInfoEM = doc.CreateElement("KeyInfo");
        keyInfoEM.SetAttribute("xmlns", "http://www.w3.org/2000/09/xmldsig#");
        encryptedKey.AppendChild(keyInfoEM);

        var x509Data = doc.CreateElement("X509Data");
        keyInfoEM.AppendChild(x509Data);
            
        var x509Certificate = doc.CreateElement("X509Certificate");
        x509Data.AppendChild(x509Certificate);

        // cbCertEncoded is the byte length of the encoded certificate at pbCertEncoded; it is cast
        // to int for Marshal.Copy.
        var certBody = new byte[pCert.cbCertEncoded];
        Marshal.Copy(pCert.pbCertEncoded, certBody, 0, (int)pCert.cbCertEncoded);
        x509Certificate.InnerText = Convert.ToBase64String(certBody);

        var cipherData = doc.CreateElement("CipherData");
        encryptedKey.AppendChild(cipherData);

        var cipherValue = doc.CreateElement("CipherValue");
        cipherData.AppendChild(cipherValue);
        // CipherValue is returned empty, so the result is only a template with the certificate
        // filled in.
        return doc;
    }
        
    /// <summary>Calculates the signed information signature of the XML using the crypto provider.</summary>
    internal byte[] CalculateSignature(SafeHashHandle hHash, byte[] canocalizedSignedInfoBytes)
    {
        //хэшируем подлежащие подписи данные
        if (!_cryptoNativeApi.CryptHashData(hHash, canocalizedSignedInfoBytes, canocalizedSignedInfoBytes.Length, 0))
            throw new IxdeTroException(ErrorCodes.CantCalculateHash, "Не удалось вычислить хэш", _cryptoNativeApi.GetLastError)
                .LogException(_logger);

        // The first CryptSignHash call passes a null buffer so that only the required signature
        // length is written into sigLen.
        var sigLen = 0; //узнаем размер подписи
        if (!_cryptoNativeApi.CryptSignHash(hHash, CryptKeySpec.CoDefaultKeyType, null, CryptSignAndVerifyHashFlags.NONE, null, ref sigLen))
            throw new IxdeTroException(ErrorCodes.CantSignHash, "Не удалось подписать хэш", _cryptoNativeApi.GetLastError)
                .LogException(_logger);

        // The second call fills the buffer of that size. It signs the hash of the canonical
        // SignedInfo bytes passed in, which must have been hashed exactly once beforehand.
        var sig = new byte[sigLen];
        if (!_cryptoNativeApi.CryptSignHash(hHash, CryptKeySpec.CoDefaultKeyType, null, CryptSignAndVerifyHashFlags.NONE, sig, ref sigLen))
            throw new IxdeTroException(ErrorCodes.CantSignHash, "Не удалось подписать хэш", _cryptoNativeApi.GetLastError)
                .LogException(_logger);

        //wincrypt generates R and S in little-endian. 
        //We need them in big-endian for XML
        Array.Reverse(sig);
        // The returned array is the reversed provider output, ready to be base64-encoded by
        // CreateSignatureNode.
        return sig;
    }

    /// <summary>Returns an XML element for a &lt;wsse:Security /&gt;.</summary>
    internal XmlNode CreateSecurityBlock(XmlNode signatureNode, CERT_CONTEXT cContext, string actor)
    {
        // The Soap URIs used for the Security header, its token and the actor attribute.
        const string wss = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"; //Security WSS
        const string wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd"; //Utility WSS
        const string S = "http://schemas.xmlsoap.org/soap/envelope/"; //SOAP

        var xml = new XmlDocument();
        var security = xml.CreateElement("Security", wss);

        // Declares the S prefix on Security so the actor attribute in the SOAP namespace has a
        // prefix in scope.
        security.SetAttribute("xmlns:S", S);
        security.SetAttribute("actor", S, actor);
        xml.AppendChild(security);

        var certBody = new byte[cContext.cbCertEncoded];
        Marshal.Copy(cContext.pbCertEncoded, certBody, 0, (int)cContext.cbCertEncoded);

        var securityToken = xml.CreateElement("BinarySecurityToken", wss);
        securityToken.SetAttribute("xmlns:wsu", wsu);
        security.AppendChild(securityToken);
        securityToken.InnerText = Convert.ToBase64String(certBody);
        securityToken.SetAttribute("EncodingType", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary");
        securityToken.SetAttribute("ValueType", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3");
        // The token Id equals actor, and CreateSignatureNode points at it with URI "#" + actor, so
        // both must receive the same value; for actor "abc" this gives Id="abc" and URI="#abc".
        securityToken.SetAttribute("Id", wsu, actor);

        // ImportNode makes a deep copy, which is needed because signatureNode belongs to another
        // XmlDocument and cannot be appended here directly.
        var refSignatureNode = xml.ImportNode(signatureNode, true);
        security.AppendChild(refSignatureNode);

        return xml.DocumentElement;
    }

    /// <summary>Returns an XML element for a &lt;ds :Signature /&gt;.</summary>
    internal XmlNode CreateSignatureNode(
        XmlNode signedInfoNode, 
        byte[] signature, 
        XmlDocType docType, 
        byte[] certBody,
        string actor)
    {
        // Children follow the XML-DSig order of SignedInfo, then SignatureValue, then KeyInfo.
        const string http = "http://www.w3.org/2000/09/xmldsig#"; //Signature
        var xml = new XmlDocument();
        var signatureNode = xml.CreateElement("Signature"); //document element <Signature>
        signatureNode.SetAttribute("xmlns", http);
        // SignedInfo lives in its own document, so a deep import is needed before it can be
        // appended.
        var impSignedInfoNode = xml.ImportNode(signedInfoNode, true);
        xml.AppendChild(signatureNode);
        signatureNode.AppendChild(impSignedInfoNode);
        //Append the signature
        var signValueNode = xml.CreateElement("SignatureValue");
        signValueNode.InnerText = Convert.ToBase64String(signature);
        signatureNode.AppendChild(signValueNode);

        //append the KeyInfo element
        var keyInfo = xml.CreateElement("KeyInfo");
        signatureNode.AppendChild(keyInfo);

        // Soap gets a token reference and PlainWithoutSt gets the embedded certificate; any other
        // type is left with an empty KeyInfo.
        if (docType == XmlDocType.Soap)
        {
            //append the SecurityTokenReference
            var strNode = xml.CreateElement("wsse", "SecurityTokenReference", 
                "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
            keyInfo.AppendChild(strNode);

            var referenceNode = xml.CreateElement("wsse", "Reference", 
                "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
            strNode.AppendChild(referenceNode);
            referenceNode.SetAttribute("URI", "#" + actor);
            referenceNode.SetAttribute("ValueType", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3");
        }
        else if (docType == XmlDocType.PlainWithoutSt)
        {
            var x509data = xml.CreateElement("X509Data");
            keyInfo.AppendChild(x509data);

            var x509certificate = xml.CreateElement("X509Certificate");
            x509certificate.InnerText = Convert.ToBase64String(certBody);
            x509data.AppendChild(x509certificate);
        }

        return xml.DocumentElement;
    }

    /// <summary>Canonicalizes the signed information node using the canonicalization method specified in the Signed Info element.</summary>
    internal byte[] GetCanonicalizeSignedInfo(XmlNode signedInfoNode)
    {
        // Reparsing from OuterXml makes SignedInfo the root of a standalone document, so no
        // surrounding namespaces enter the canonical form.
        var signedInfo = new XmlDocument { PreserveWhitespace = true };
        signedInfo.LoadXml(signedInfoNode.OuterXml);

        // Exclusive canonicalization, matching the CanonicalizationMethod written by
        // CreateSignedInfoNode.
        var c14 = new XmlDsigExcC14NTransform();
        c14.LoadInput(signedInfo);
        var canonicalSignedInfoStream = (MemoryStream)c14.GetOutput();
        // The canonical output is UTF-8, which the reader's default encoding decodes.
        var output = new StreamReader(canonicalSignedInfoStream).ReadToEnd();

        // в рекомендациях для W3C в алгоритме https://www.w3.org/TR/xml-exc-c14n/ в случае, если namespace не переопределяется, не обязательно его указывать,
        // однако плагин не хочет декодировать без него.
        output = output.Replace("<SignedInfo>", "<SignedInfo xmlns=\"http://www.w3.org/2000/09/xmldsig#\">");
        // Every character in SignedInfo is ASCII only if the id passed to SignXml is ASCII too,
        // because the URIs and base64 text always are.
        return Encoding.ASCII.GetBytes(output);
    }

    /// <summary>Возвращает ХЭШ от документа, по которому необходимо провести подпись</summary>
    /// <returns>Хэш документа</returns>
    public byte[] CalculateBodyHash(XmlDocument xmlDoc, XmlDocType docType, int hashAlgorithm)
    {
        // Works on a copy, so the namespace changes below never reach the caller's document;
        // whitespace is kept as far as xmlDoc itself kept it.
        var newXmlDoc = new XmlDocument { PreserveWhitespace = true };
        // A document with no root element is rejected with TxArgumentException.
        var importNode = newXmlDoc.ImportNode(xmlDoc.DocumentElement ?? throw new TxArgumentException("DocumentElement").LogException(_logger), true);
        newXmlDoc.AppendChild(importNode);
        var body = newXmlDoc.DocumentElement;
        // For PlainWithoutSt, each prefixed root declaration is repeated on every element in that
        // namespace whose parent has a different namespace. For example, root xmlns:a="urn:a" with
        // child <a:x> under an unprefixed root puts xmlns:a="urn:a" on a:x.
        if (docType == XmlDocType.PlainWithoutSt)
        {
            var attrs = newXmlDoc.DocumentElement?.Attributes;
            if (attrs != null)
            {
                var ns = new XmlNamespaceManager(newXmlDoc.NameTable);
                foreach (XmlAttribute att in attrs)
                {
                    // Every root attribute is treated as a prefix and URI pair, with LocalName as
                    // the prefix, so xmlns:a gives "a". The default declaration, whose LocalName
                    // is "xmlns", is skipped.
                    var xmlNamespace = new XmlNamespace { prefix = att.LocalName, uri = att.InnerText };
                    if (att.LocalName.Equals("xmlns")) continue;
                    ns.AddNamespace(att.LocalName, att.InnerText);
                    var nodeList = newXmlDoc.SelectNodes("//" + xmlNamespace.prefix + ":*", ns);
                    if (nodeList == null) continue;
                    foreach (XmlElement node in nodeList)
                        if (node.ParentNode?.NamespaceURI != node.NamespaceURI)
                            node.SetAttribute("xmlns:" + xmlNamespace.prefix, xmlNamespace.uri);
                }
            }
        }
        else
        {
            // For Soap and other non-plain types, the wsu prefix is declared on the root of the
            // copy only.
            body?.SetAttribute("xmlns:wsu", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
        }
            
        // Uses the same exclusive canonicalization URI that SignedInfo names in its
        // CanonicalizationMethod and Transform.
        var c14 = new XmlDsigExcC14NTransform { Algorithm = "http://www.w3.org/2001/10/xml-exc-c14n#", };

        // The copy is serialized as UTF-16 text and handed to the transform as a stream.
        c14.LoadInput(new MemoryStream(Encoding.Unicode.GetBytes(newXmlDoc.OuterXml)));

        using var canonicalSignedInfoStream = (MemoryStream)c14.GetOutput();
        // For PlainWithoutSt, the canonical output is reloaded and rewritten as UTF-8 without a
        // BOM, with "\n" newlines and no XML declaration, and those bytes are what get hashed.
        if (docType == XmlDocType.PlainWithoutSt)
        {
            //Документ приводится к UTF-8 вместо UTF-16, иначе подпись считается по-другому
            //и сервер её не принимает

            canonicalSignedInfoStream.Position = 0;
            newXmlDoc.Load(canonicalSignedInfoStream);
            var settings = new XmlWriterSettings { NewLineChars = "\n", OmitXmlDeclaration = true, Encoding = new UTF8Encoding(false) };
            using var memStream = new MemoryStream();
            using (var write = XmlWriter.Create(memStream, settings))
            {
                newXmlDoc.Save(write);
            }
            // Rewinds so HashDataByAlg reads the rewritten bytes from the start.
            memStream.Position = 0;
            return HashHelper.HashDataByAlg(memStream, HashHelper.GetAlgByGostId(hashAlgorithm), _tokenLogon, _logger);
        }
        else
            return HashHelper.HashDataByAlg(canonicalSignedInfoStream, HashHelper.GetAlgByGostId(hashAlgorithm), _tokenLogon, _logger);
    }

    /// <summary>Returns an XML element for the &lt;ds:SignedInfo /&gt;.</summary>
    internal XmlNode CreateSignedInfoNode(byte[] hash, string idReference, XmlDocType docType, int hashAlgorithm)
    {
        // The URIs must match the algorithm that CalculateBodyHash and CryptCreateHash use, since
        // SignXml passes the same id to all three.
        var (signatureMethodAlg, digestMethod) = GetAlgoMethod(hashAlgorithm);

        // Elements are created with no namespace; the dsig namespace is added as text in
        // GetCanonicalizeSignedInfo and by the Signature element's default xmlns.
        var xml = new XmlDocument(); 
        //создание епрвого уровня докумена
        var signedInfo = xml.CreateElement("SignedInfo"); //document element <SignedInfo>
        xml.AppendChild(signedInfo);
        //транспормация XML в канонический вариант
        var canonicalization = xml.CreateElement("CanonicalizationMethod");
        signedInfo.AppendChild(canonicalization);
        canonicalization.SetAttribute("Algorithm", "http://www.w3.org/2001/10/xml-exc-c14n#");
        //задание метода формирования подписи
        var signature = xml.CreateElement("SignatureMethod");
        signedInfo.AppendChild(signature);
        signature.SetAttribute("Algorithm", signatureMethodAlg);
        //задание блока хеширументов. В блок входят все параметры, необходимые для хеширования.
        var reference = xml.CreateElement("Reference");
        signedInfo.AppendChild(reference);
        // Soap references the element with that id, for example "body1" gives "#body1"; other
        // types use "", which in XML-DSig means the whole document.
        reference.SetAttribute("URI", docType == XmlDocType.Soap ? "#" + idReference : ""); //на этапе проверки нужен URI="". иначе норм не работает
        //задание трансорма
        var transform = xml.CreateElement("Transforms");
        reference.AppendChild(transform);
        var transXml = xml.CreateElement("Transform");
        transform.AppendChild(transXml);
        // The enveloped-signature transform comes first and the exclusive canonicalization second,
        // in that order.
        transXml.SetAttribute("Algorithm", "http://www.w3.org/2000/09/xmldsig#enveloped-signature");
        var c14Xml = xml.CreateElement("Transform");
        transform.AppendChild(c14Xml);
        c14Xml.SetAttribute("Algorithm", "http://www.w3.org/2001/10/xml-exc-c14n#");
        //задание метода хеширования
        var digest = xml.CreateElement("DigestMethod");
        reference.AppendChild(digest);
        digest.SetAttribute("Algorithm", digestMethod);
        //задание значения хэша 
        var digestValue = xml.CreateElement("DigestValue");
        // The digest bytes from CalculateBodyHash, base64-encoded.
        digestValue.InnerText = Convert.ToBase64String(hash);
        reference.AppendChild(digestValue);
        return xml.DocumentElement;
    }
        
    /// <summary>
    /// Maps a provider hash id to XML algorithm URIs. For example 0x8021 gives the 2012-256 pair.
    /// Any unlisted id falls back to the 34.10-2001 / 34.11 pair.
    /// </summary>
    /// <summary>
    /// The canonical bytes of a SignedInfo element as they were signed: the namespace declarations
    /// of its ancestors are in its scope there, and the canonicalization is the one it names
    /// (exclusive drops the unused declarations, inclusive keeps them).
    /// </summary>
    internal static byte[] CanonicalizeSignedInfo(XmlNode signedInfo, XmlNamespaceManager nsmgr)
    {
        // Builds a standalone copy of SignedInfo so it can be canonicalized on its own.
        var signedInfoDoc = new XmlDocument { PreserveWhitespace = true };
        var signedInfoElem = (XmlElement)signedInfoDoc.ImportNode(signedInfo, true);
        // Walks up from the nearest ancestor and copies only declarations that are not already
        // present. The nearest one wins: if the parent has xmlns:ds="x" and the grandparent
        // xmlns:ds="y", only "x" is copied.
        for (var p = signedInfo.ParentNode; p is XmlElement pe; p = p.ParentNode)
            foreach (XmlAttribute a in pe.Attributes)
                if (a.NamespaceURI == "http://www.w3.org/2000/xmlns/" && !signedInfoElem.HasAttribute(a.Name))
                    signedInfoElem.SetAttributeNode((XmlAttribute)signedInfoDoc.ImportNode(a, true));
        // The imported element becomes the root only after the declarations are added, so the
        // transform sees them on SignedInfo itself.
        signedInfoDoc.AppendChild(signedInfoElem);

        // nsmgr must map the prefix "xmldsig" to the signature namespace. If
        // CanonicalizationMethod is missing or names any other URI, inclusive C14N is used.
        Transform t = signedInfo.SelectSingleNode("xmldsig:CanonicalizationMethod/@Algorithm", nsmgr)?.Value == "http://www.w3.org/2001/10/xml-exc-c14n#"
            ? new XmlDsigExcC14NTransform() : new XmlDsigC14NTransform();
        t.LoadInput(signedInfoDoc);

        using var output = (MemoryStream)t.GetOutput();
        // ToArray returns the entire buffer regardless of the stream position.
        return output.ToArray();
    }

    /// <summary>
    /// Similarly, 0x8022 gives the 2012-512 pair, and an id such as 0 gives the 2001 pair.
    /// </summary>
    private static (string signatureMethodAlg, string digestMethod) GetAlgoMethod(int hashAlgorithm)
    {
        string signatureMethodAlg;
        string digestMethod;
        switch (hashAlgorithm)
        {
            case CALG_GR3411_2012_256:
                signatureMethodAlg = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34102012-gostr34112012-256";
                digestMethod = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34112012-256";
                break;
            case CALG_GR3411_2012_512:
                signatureMethodAlg = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34102012-gostr34112012-512";
                digestMethod = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34112012-512";
                break;
            default:
                signatureMethodAlg = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr34102001-gostr3411";
                digestMethod = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gostr3411";
                break;
        }

        return (signatureMethodAlg, digestMethod);
    }
}
