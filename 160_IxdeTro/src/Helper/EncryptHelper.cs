/*
 * Encrypts a stream for a recipient certificate through a native crypto provider and writes the
 * result either as raw bytes or as an XML-Encryption EncryptedData document. EncryptWithType is
 * the main path: it can first rewrite a SOAP envelope to carry the sender certificate, then
 * EncrypStreamtDataWithEncrParams agrees a key between a freshly generated ephemeral key and the
 * recipient's public key, wraps a new session key with it and writes the IV followed by the
 * ciphertext into destination. GetDataToSerialize reads that destination back, packs the wrapped
 * key into an ASN.1 value and the ciphertext into base64, and a Write method then replaces the
 * destination contents with the serialized XML. EncryptData is a separate path that agrees the key
 * with the sender's own exchange key and returns the wrapped key and IV instead of writing XML.
 * Native handles are held in nested using blocks, and each checked native call that fails throws
 * an exception after logging its message.
 */
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.CommonObject.Enums;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using Org.BouncyCastle.Asn1;
using System;
using System.Formats.Asn1;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using IxdeTro.Extensions;
using IxdeTro.Helper.Static;
using IxdeTro.Helper.StreamHelper;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using IxdeTro.InternalInterfaces.Enums;
using IxdeTro.Model.Internal;
using IxdeTro.Model.Internal.EncryptXmlElements;

namespace IxdeTro.Helper
{
    /// <summary>
    /// Адаптирована логика шифрования из CspEncryptedXml
    /// </summary>
    internal class EncryptHelper : IEncryptHelper
    {
        /// <summary>
        /// Идентификатор алгоритма сессионного ключа
        /// </summary>
        private const int SessionKeyAlgId = 0x661E;

        /// <summary>
        /// Идентификатор алгоритма передачи ключей
        /// </summary>
        private const int KeyExportAlgId = 0x661F;

        /// <summary>
        /// Native crypto entry points; _tokenLogon is handed to every call that acquires a provider
        /// or a certificate private key.
        /// </summary>
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ICryptHelper _cryptHelper;
        private readonly ITxCryptoTokenLogon _tokenLogon;
        private readonly ILoggerAdapter _logger;

        /// <summary>
        /// Stores the dependencies as given; none is checked for null, so a null argument only
        /// surfaces when a method first uses it.
        /// </summary>
        public EncryptHelper(ITxCryptoNativeApi cryptoNativeApi,
            ICryptHelper cryptHelper,
            ITxCryptoTokenLogon tokenLogon,
            ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _cryptHelper = cryptHelper;
            _tokenLogon = tokenLogon;
            _logger = logger;
        }

        /// <summary>
        /// Шифрует переданные данные и возвращает параметры шифрования
        /// </summary>
        /// <param name="sourceOf"></param>
        /// <param name="destination"></param>
        /// <param name="senderCertInfo"></param>
        /// <param name="recipientCertData"></param>
        public RawEncryptorParams EncryptData(Stream sourceOf, Stream destination,
            X509Certificate2Tx senderCertInfo, X509Certificate2Tx recipientCertData)
        {
            // Filled by CryptAcquireCertificatePrivateKey below; a call that returns true but
            // leaves the handle zero is still treated as a missing private key.
            IntPtr cryptProviderHandle = IntPtr.Zero;
            CryptKeySpec keySpec = default;
            bool callerFreeProvider = default;

            //Получить хэндл к ключу отправителя
            if (!_cryptoNativeApi.CryptAcquireCertificatePrivateKey(senderCertInfo.InnerHandle as SafeCertContextHandle,
                default, IntPtr.Zero, ref cryptProviderHandle, ref keySpec, ref callerFreeProvider, _tokenLogon)
                || cryptProviderHandle.IsZeroPtr())
                throw new PrivateKeyNotFoundException(_cryptoNativeApi.GetLastError).LogException(_logger);

            // ReSharper disable once InconsistentNaming
            SafeCryptProvHandle _safeProvHandle = new SafeCryptProvHandle(cryptProviderHandle, false);
            // Every key below is created in this provider, so all their using blocks close before
            // this one does.
            using (_safeProvHandle)
            {
                // The agreement below uses the sender's key-exchange key (AT_KEYEXCHANGE), so a
                // certificate whose key exists only under another spec fails here.
                if (!_cryptoNativeApi.CryptGetUserKey(_safeProvHandle, CryptKeySpec.AT_KEYEXCHANGE, out SafeKeyHandle hSenderExchangeKey))
                    throw new IxdeTroException(ErrorCodes.NotGoSdToken, "Не удалось получить ключ AT_KEYEXCHANGE отправителя", _cryptoNativeApi.GetLastError).LogException(_logger);

                // ReSharper disable once InconsistentNaming
                using (hSenderExchangeKey)
                {
                    SafeKeyHandle hRecipientExchangeKey = new SafeKeyHandle();
                    // Copies the recipient certificate's SubjectPublicKeyInfo out of its CERT_INFO
                    // into a native buffer, because CryptImportPublicKeyInfo takes a pointer; the
                    // buffer stays alive for the whole block.
                    using (var pInfo = MarshalHelper.GetIntPtr(((CERT_INFO)Marshal.PtrToStructure(recipientCertData.GetCertContext().pCertInfo, typeof(CERT_INFO))).SubjectPublicKeyInfo))
                    {
                        if (!_cryptoNativeApi.CryptImportPublicKeyInfo(_safeProvHandle, MsgEncodingType.PKCS_7_ASN_ENCODING, pInfo.DangerousGetHandle(),
                            ref hRecipientExchangeKey))
                            throw new IxdeTroException(ErrorCodes.NotExistExportKey, "Не удалось импортировать открытый ключ получателя", _cryptoNativeApi.GetLastError).LogException(_logger);

                        using (hRecipientExchangeKey)
                        {
                            // Re-exports the imported recipient key as a PUBLICKEYBLOB, the form
                            // CryptImportKey takes for key agreement.
                            byte[] hRecipientExchangeKeyBlob = _cryptHelper.CryptExportKeySupport(hRecipientExchangeKey, SafeKeyHandle.InvalidHandle, CryptExportKeyBlobType.PUBLICKEYBLOB, 0, "открытый ключ получателя");

                            // Importing the recipient's public blob with the sender's exchange key
                            // as the import key yields the agreed key (named hSessionKey here); it
                            // is only used to wrap the generated data key.
                            if (!_cryptoNativeApi.CryptImportKey(_safeProvHandle, hRecipientExchangeKeyBlob, hRecipientExchangeKeyBlob.Length, hSenderExchangeKey, 0, out SafeKeyHandle hSessionKey))
                                throw new IxdeTroException(ErrorCodes.NotGoSdToken, "Не удалось получить ключ обмена (ключ согласования)", _cryptoNativeApi.GetLastError).LogException(_logger);

                            using (hSessionKey)
                            {
                                // The key that actually encrypts the data is generated fresh on
                                // each call and must be exportable so it can be wrapped.
                                if (!_cryptoNativeApi.CryptGenKey(_safeProvHandle, SessionKeyAlgId, CryptGenKeyTypes.CRYPT_EXPORTABLE, out SafeKeyHandle hEfemerKey))
                                    throw new IxdeTroException(ErrorCodes.NotCreateSessionKey, "Не удалось сгенерировать сессионный ключ", _cryptoNativeApi.GetLastError).LogException(_logger);

                                using (hEfemerKey)
                                {
                                    // Exported before the mode is changed; the SIMPLEBLOB holds
                                    // this key encrypted under the agreed key and is what the
                                    // recipient needs together with the IV.
                                    byte[] encryptedKey = _cryptHelper.CryptExportKeySupport(hEfemerKey, hSessionKey, CryptExportKeyBlobType.SIMPLEBLOB, 0, "сессионный ключ");

                                    // Switches the data key to CFB, whereas
                                    // EncrypStreamtDataWithEncrParams uses CBC and sets padding
                                    // explicitly.
                                    _cryptHelper.CryptSetKeyParamSupport(hEfemerKey, CryptGetKeyParamFlags.KP_MODE, BitConverter.GetBytes((int)GostCipherMode.CRYPT_MODE_CFB), 0, "режим блочного шифрования");

                                    // The IV is read from the key after the mode is set and is
                                    // returned rather than written into destination, so the caller
                                    // must carry it alongside the ciphertext.
                                    byte[] vectorIni = _cryptHelper.CryptGetKeyParamSupport(hEfemerKey, CryptGetKeyParamFlags.KP_IV, 0, "вектор инициалищации");

                                    //обязательно с 0 позиции!
                                    destination.Position = 0;
                                    // Reads sourceOf from its current position through the data
                                    // key into destination, starting at offset 0.
                                    _cryptHelper.CryptEncryptProcessForStream(hEfemerKey, sourceOf, destination);

                                    // SessionKey here is the wrapped SIMPLEBLOB, not the plain
                                    // key.
                                    return new RawEncryptorParams
                                    {
                                        InitializeVector = vectorIni,
                                        SessionKey = encryptedKey
                                    };
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Зашифровывает документ по определенному формату
        /// </summary>
        /// <param name="sourceOf"></param>
        /// <param name="destination"></param>
        /// <param name="senderCertInfo"></param>
        /// <param name="recipientCertData"></param>
        /// <param name="xmlDocType"></param>
        public void EncryptWithType(Stream sourceOf,
            Stream destination,
            X509Certificate2Tx recipientCertData,
            X509Certificate2Tx senderCertInfo,
            XmlDocType xmlDocType)
        {
            // Soap20 input is first rewritten into an envelope carrying the sender certificate,
            // then handled by the Soap branch of the switch below.
            if (xmlDocType == XmlDocType.Soap20)
            {
                // The whole source is read as text; the reader is not disposed, so sourceOf stays
                // open, and it is replaced by a new stream further down.
                string outerSoapText = new StreamReader(sourceOf).ReadToEnd();
                // PreserveWhitespace keeps the original formatting in the re-serialized envelope;
                // a null XmlResolver stops external resources from being loaded while parsing.
                XmlDocument doc = new XmlDocument() { PreserveWhitespace = true, XmlResolver = null };
                doc.LoadXml(outerSoapText);
                XmlElement xmlSoapDoc = doc.DocumentElement;
                if (xmlSoapDoc == null)
                    throw new TxArgumentException($"Ошибка при шифровании документа: получена пустая главная нода документа").LogException(_logger);

                var nsManager = new XmlNamespaceManager(doc.NameTable);
                // Both lookups are absolute paths in the SOAP 1.1 envelope namespace, so an
                // envelope in another namespace matches neither node.
                nsManager.AddNamespace("S", @"http://schemas.xmlsoap.org/soap/envelope/");
                XmlNode soapHeaderNode = xmlSoapDoc.SelectSingleNode(@"/S:Envelope/S:Header", nsManager);
                XmlNode soapBodyNode = xmlSoapDoc.SelectSingleNode(@"/S:Envelope/S:Body", nsManager);

                // A missing Header is created and placed before Body; when Body is also missing,
                // InsertBefore with a null reference appends the header at the end of the
                // envelope.
                if (soapHeaderNode == null)
                {
                    var soapEnvelopeNode = xmlSoapDoc.SelectSingleNode(@"/S:Envelope", nsManager);
                    soapHeaderNode = doc.CreateElement(@"S", @"Header", @"http://schemas.xmlsoap.org/soap/envelope/");
                    soapEnvelopeNode?.InsertBefore(soapHeaderNode, soapBodyNode);
                }

                // The sender certificate is added to the header as base64 DER in an xmldsig
                // X509Certificate element, so it becomes part of the data that gets encrypted.
                string senderCertBinaryText = Convert.ToBase64String(senderCertInfo.RawData);
                var X509CertNode = doc.CreateElement(@"X509Certificate", @"http://www.w3.org/2000/09/xmldsig#");
                X509CertNode.InnerText = senderCertBinaryText;
                soapHeaderNode.AppendChild(X509CertNode);

                // The edited envelope becomes the new source and the type is downgraded, so from
                // here Soap20 follows the same path as Soap.
                sourceOf = new MemoryStream(Encoding.Default.GetBytes(doc.OuterXml));
                xmlDocType = XmlDocType.Soap;
            }

            // Leaves destination holding the IV followed by the ciphertext.
            var encryptParameters = this.EncrypStreamtDataWithEncrParams(sourceOf, destination, recipientCertData);
            // Built before any writer truncates destination, because it reads the ciphertext back
            // out of it; the recipient certificate is passed as the certificate to embed.
            var dataToSerialize = GetDataToSerialize(destination, recipientCertData, encryptParameters);

            // Only Xml and Soap replace destination with an XML document; any other type leaves
            // the raw IV-plus-ciphertext bytes there and the built EncryptedData is dropped.
            switch (xmlDocType)
            {
                case XmlDocType.Xml:
                    WriteEncryptResultLikeXml(destination, dataToSerialize);
                    break;
                case XmlDocType.Soap:
                    WriteEncryptResultLikeSoap(destination, dataToSerialize);
                    break;
            }
        }

        /// <summary>
        /// Empties destination and writes the EncryptedData as a standalone XML document whose
        /// default namespace is the XML-Encryption namespace.
        /// </summary>
        private void WriteEncryptResultLikeXml(Stream destenyStream, EncryptedData dataToSerialize)
        {
            destenyStream.Flush();
            destenyStream.Position = 0;
            // Truncation matters because the XML may be shorter than the ciphertext it replaces;
            // without SetLength(0), trailing binary bytes would follow the document.
            destenyStream.SetLength(0);
            var specNamespaces = new XmlSerializerNamespaces();
            specNamespaces.Add("", "http://www.w3.org/2001/04/xmlenc#");
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(IxdeTro.Model.Internal.EncryptXmlElements.EncryptedData));
            serializer.Serialize(destenyStream, dataToSerialize, specNamespaces);
        }

        /// <summary>
        /// Writes an indented UTF-8 SOAP envelope without a byte-order mark, with an empty Header
        /// and the serialized EncryptedData as the only Body content.
        /// </summary>
        private void WriteEncryptResultLikeSoap(Stream destinationStream, EncryptedData dataToSerialize)
        {
            destinationStream.Flush();
            destinationStream.Position = 0;
            destinationStream.SetLength(0);
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(EncryptedData));
            var specNamespaces = new XmlSerializerNamespaces();
            specNamespaces.Add("", "http://www.w3.org/2001/04/xmlenc#");
            // Also declares the soapenv prefix for the serializer, matching the prefix the writer
            // gives the envelope elements.
            specNamespaces.Add("soapenv", "http://schemas.xmlsoap.org/soap/envelope/");

            var xmlWriterSettings = new XmlWriterSettings()
            {
                Encoding = new UTF8Encoding(false),
                Indent = true,
                OmitXmlDeclaration = false
            };

            using (XmlWriter writer = XmlWriter.Create(destinationStream, xmlWriterSettings))
            {
                const string soapNamescape = "http://schemas.xmlsoap.org/soap/envelope/";
                writer.WriteStartElement(@"soapenv", @"Envelope", soapNamescape);
                // Header and Body use the envelope namespace already bound to soapenv, so the
                // writer emits them with that prefix.
                writer.WriteStartElement(@"Header", soapNamescape);
                writer.WriteEndElement();
                writer.WriteStartElement(@"Body", soapNamescape);
                // Body and Envelope are not closed explicitly; disposing the XmlWriter at the end
                // of the using block closes the open elements and flushes to destinationStream.
                serializer.Serialize(writer, dataToSerialize, specNamespaces);
            }
        }

        /// <summary>
        /// Assembles the XML-Encryption object model: the wrapped session key as base64 ASN.1 in
        /// EncryptedKey, the passed certificate as base64 DER beside it, and all of destination, IV
        /// included, as the base64 CipherValue.
        /// </summary>
        private EncryptedData GetDataToSerialize(Stream destinationStream, X509Certificate2Tx senderCertificate, EncryptParametrs encryptParameters)
        {
            // Rewinds so the CipherValue read starts at the IV written at offset 0.
            destinationStream.Position = 0;
            return new EncryptedData()
            {
                KeyInfo = new KeyInfo()
                {
                    EncryptedKey = new EncryptedKey()
                    {
                        CipherData = new CipherData()
                        {
                            CipherValue = GetDerKeyAboutEncryptParametrs(encryptParameters)
                        },
                        KeyInfo = new KeyInfo()
                        {
                            X509Data = new X509Data()
                            {
                                X509Certificate = Convert.ToBase64String(senderCertificate.RawData)
                            }
                        },
                    },
                },
                CipherData = new CipherData()
                {
                    CipherValue = Convert.ToBase64String(destinationStream.ReadToEnd())
                }
            };
        }

        /// <summary>
        /// Returns the total size of one DER element at pDataPtr, tag and length bytes included,
        /// assuming a one-byte tag. Short form: header 30 45 gives 2 + 0x45 = 71. Long form: header
        /// 30 81 A0 has bit 0x80 set, so one length byte follows, contentLength = 0xA0 = 160, and
        /// the total is 2 + 1 + 160 = 163.
        /// </summary>
        private int GetEncodedBlockSize(IntPtr pDataPtr)
        {
            int len = 2;

            // At first only the tag and the first length byte are read; more bytes are read once
            // the length form is known.
            byte[] headBytes = pDataPtr.GetByteFromPtr(len);
            byte size = headBytes[1];

            // ReSharper disable once SuggestVarOrType_BuiltInTypes
            if ((size & 0x80) != 0)
            {
                size &= 0x7F;
                len += size;
                // Rereads the header, now including the extra length bytes, which start at index
                // 2.
                headBytes = pDataPtr.GetByteFromPtr(len);

                int contentLength = 0;
                for (int i = 0; i < size; ++i)
                {
                    // Length bytes are big-endian: for 82 01 F4 the loop yields 0x01, then 0x01F4
                    // = 500.
                    contentLength <<= 8;
                    contentLength |= headBytes[i + 2];
                }

                len += contentLength;
            }
            else
                len += (int)headBytes[1];

            return len;
        }

        /// <summary>
        /// Combines the wrapped session key SIMPLEBLOB and the ephemeral public key into one base64
        /// ASN.1 value: SEQUENCE { SEQUENCE { key OCTET STRING, MAC OCTET STRING }, [0] {
        /// parameter-set OID, [0] { algorithm, public key }, bSV OCTET STRING } }.
        /// </summary>
        private unsafe string GetDerKeyAboutEncryptParametrs(EncryptParametrs encryptParametrs)
        {
            // Parse SIMPLEBLOB and put it into the new structure
            var simpleBlob = CertHelper.ByteArrayToStructure<CRYPT_SIMPLEBLOB>(encryptParametrs.SessionKey);

            // Session key blob
            byte[] pKeyBlob = IntPtr.Add(new IntPtr(simpleBlob.bEncryptedKey), 0).GetByteFromPtr(32);

            // Session key MAC
            byte[] pMacBlob = IntPtr.Add(new IntPtr(simpleBlob.bMacKey), 0).GetByteFromPtr(4);

            // Encryption parameters blob
            IntPtr pParamsBlob = new IntPtr(simpleBlob.bEncryptionParamSet);
            // The parameter set is a variable-length DER element inside the blob, so its size
            // comes from its own header, unlike the key, MAC and bSV fields, which are read with
            // fixed lengths of 32, 4 and 8 bytes.
            int paramSetLen = GetEncodedBlockSize(pParamsBlob);
            byte[] enparamBlob = pParamsBlob.GetByteFromPtr(paramSetLen);
            byte[] initIvBlobData = IntPtr.Add(new IntPtr(simpleBlob.bSV), 0).GetByteFromPtr(8);
            // Under BER, SetOf contents keep the order in which they were written, whereas DER
            // would sort them; the [0] blocks below depend on that order.
            AsnWriter writer = new AsnWriter(AsnEncodingRules.BER);

            // Sequence: (DER: 30 ...)
            writer.PushSequence();

            // Sequence (encrypted key and MAC): (DER: 30 ...)
            writer.PushSequence();
            writer.WriteOctetString(pKeyBlob);
            writer.WriteOctetString(pMacBlob);
            writer.PopSequence();

            // Context-specific [0]: (DER: A0 ...)
            writer.PushSetOf(new Asn1Tag(TagClass.ContextSpecific, 0, false));
            // The parameter blob is parsed with BouncyCastle only to pull out its first element,
            // the OID; if it is not a sequence, the OID is omitted and the outer [0] starts
            // directly with the inner [0].
            if (Asn1Object.FromByteArray(enparamBlob) is DerSequence paramSetSequence)
            {
                writer.WriteObjectIdentifier(paramSetSequence[0].ToString());
            }

            // Context-specific [0]: (DER: A0 ...)
            writer.PushSetOf(new Asn1Tag(TagClass.ContextSpecific, 0, false));
            // The inner [0] takes the ephemeral key's algorithm identifier and public key as
            // already-encoded DER, written unchanged.
            writer.WriteEncodedValue(GetEfemerKeyAlgoritm(encryptParametrs.EfemerKey));
            writer.WriteEncodedValue(GetEfemerPublicKey(encryptParametrs.EfemerKey));
            writer.PopSetOf(new Asn1Tag(TagClass.ContextSpecific, 0, false));

            writer.WriteOctetString(initIvBlobData);
            // Closes the outer [0] opened before the parameter-set OID; the bSV octet string is
            // its last element.
            writer.PopSetOf(new Asn1Tag(TagClass.ContextSpecific, 0, false));

            writer.PopSequence();

            return Convert.ToBase64String(writer.Encode());
        }

        /// <summary>
        /// Формирование ассиметричного ключа для обмена
        /// </summary>
        /// <param name="publickKeyBlobInfo"></param>
        /// <returns></returns>
        private unsafe byte[] GetEfemerKeyAlgoritm(byte[] publickKeyBlobInfo)
        {
            // Builds SEQUENCE { algorithm OID, parameters } from a PUBLICKEYBLOB: the blob's
            // ALG_ID is mapped to an OID by the native API, and the parameters are the DER element
            // at the start of bParamsAndKey.
            var publicKeyBlob = CertHelper.ByteArrayToStructure<CRYPT_PUBLICKEYBLOB>(publickKeyBlobInfo);

            var writer = new AsnWriter(AsnEncodingRules.DER);
            writer.PushSequence();

            string algorytmCoding = _cryptoNativeApi.CertAlgIdToOID(publicKeyBlob.aiKeyAlg);
            writer.WriteObjectIdentifier(algorytmCoding);

            IntPtr pParamsBlob = new IntPtr(publicKeyBlob.bParamsAndKey);
            int paramSetLen = GetEncodedBlockSize(pParamsBlob);
            byte[] enparamBlob = pParamsBlob.GetByteFromPtr(paramSetLen);
            // Written as pre-encoded DER, so the bytes must form exactly one complete element;
            // GetEncodedBlockSize supplies that length.
            writer.WriteEncodedValue(enparamBlob);

            writer.PopSequence();
            return writer.Encode();
        }

        /// <summary>
        /// Формирует ключ шифрования
        /// </summary>
        /// <param name="publickKeyBlobInfo"></param>
        /// <returns></returns>
        private byte[] GetEfemerPublicKey(byte[] publickKeyBlobInfo)
        {
            // Takes the public key as the last BitLen/8 bytes of the blob; with BitLen 512, that
            // is the final 64 bytes. These are wrapped in an OCTET STRING, and that whole encoding
            // becomes the content of a BIT STRING with no unused bits.
            var publicKeyBlob = CertHelper.ByteArrayToStructure<CRYPT_PUBLICKEYBLOB>(publickKeyBlobInfo);
            int keyBitLen = (int)(publicKeyBlob.BitLen / 8);
            var resource = publickKeyBlobInfo.AsSpan(publickKeyBlobInfo.Length - keyBitLen, keyBitLen);

            var writer = new AsnWriter(AsnEncodingRules.DER);
            var uintWriter = new AsnWriter(AsnEncodingRules.DER);
            uintWriter.WriteOctetString(resource);
            writer.WriteBitString(uintWriter.Encode());

            return writer.Encode();
        }

        /// <summary>
        /// Шифрует поток для получателя и возвращает параметры шифрования
        /// </summary>
        /// <param name="sourceOf"></param>
        /// <param name="destination"></param>
        /// <param name="recipientCertData"></param>
        /// <returns></returns>
        private EncryptParametrs EncrypStreamtDataWithEncrParams(Stream sourceOf,
            Stream destination,
            X509Certificate2Tx recipientCertData)
        {
            EncryptParametrs result = new EncryptParametrs();
            // The selector derives the provider type and the ephemeral key algorithm from the
            // recipient certificate info, so the provider opened below matches the recipient key.
            CryptParamSelector selector = new CryptParamSelector();
            selector.InitializeCryptParams(recipientCertData.GetCertInfo());


            SafeCryptProvHandle hCryptProv = new SafeCryptProvHandle();
            // CRYPT_VERIFYCONTEXT opens the provider without a key container, since every key on
            // this path is generated or imported; a true result with an invalid handle still
            // counts as failure.
            if (!_cryptoNativeApi.CryptAcquireContext(ref hCryptProv, null, null,
                selector.ProvType, CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT, _tokenLogon)
                || hCryptProv.IsInvalid)
                throw new CryptoProviderNotFoundException(_cryptoNativeApi.GetLastError).LogException(_logger);

            using (hCryptProv)
            {
                SafeKeyHandle hRecipientExchangeKey = new SafeKeyHandle();
                // As in EncryptData, the recipient SubjectPublicKeyInfo is copied to native memory
                // for import, here with both encoding flags set.
                using (var pInfo = MarshalHelper.GetIntPtr(((CERT_INFO)Marshal.PtrToStructure(recipientCertData.GetCertContext().pCertInfo, typeof(CERT_INFO))).SubjectPublicKeyInfo))
                {
                    //Для симметричного соглашения используется X509_ASN_ENCODING, для производной секретного соглашения используется PKCS_7_ASN_ENCODING
                    if (!_cryptoNativeApi.CryptImportPublicKeyInfo(hCryptProv, MsgEncodingType.X509_ASN_ENCODING | MsgEncodingType.PKCS_7_ASN_ENCODING, pInfo.DangerousGetHandle(),
                        ref hRecipientExchangeKey))
                        throw new IxdeTroException(ErrorCodes.NotExistExportKey, "Не удалось импортировать открытый ключ из сертификата", _cryptoNativeApi.GetLastError).LogException(_logger);

                    using (hRecipientExchangeKey)
                    {
                        // Reads the recipient key's parameter OID and sets it on the provider;
                        // this must come before CryptGenKey so the ephemeral key is generated with
                        // the recipient's parameters.
                        byte[] cryptAlgParams = _cryptHelper.CryptGetKeyParamSupport(hRecipientExchangeKey, CryptGetKeyParamFlags.KP_DHOID,
                            0, "получения параметров алгоритма ключа сертификата");

                        if (!_cryptoNativeApi.CryptSetProvParam(hCryptProv, CryptProvParam.PP_DHOID, cryptAlgParams, 0))
                            throw new IxdeTroException(ErrorCodes.NotCertData, "Не удалось установить параметры алгоритма ключа", _cryptoNativeApi.GetLastError).LogException(_logger);

                        // A new ephemeral key pair on each call, exportable so its public part can
                        // be placed in the EncryptedKey.
                        if (!_cryptoNativeApi.CryptGenKey(hCryptProv, selector.KeyAlgorithm, CryptGenKeyTypes.CRYPT_EXPORTABLE, out SafeKeyHandle hEfemerKey))
                            throw new IxdeTroException(ErrorCodes.NotExistExportKey, "Не удалось сгенерировать эфемерный ключ", _cryptoNativeApi.GetLastError).LogException(_logger);

                        using (hEfemerKey)
                        {
                            // The data-encryption key, also new on each call and exportable so it
                            // can be wrapped.
                            if (!_cryptoNativeApi.CryptGenKey(hCryptProv, SessionKeyAlgId, CryptGenKeyTypes.CRYPT_EXPORTABLE, out SafeKeyHandle hSessionKey))
                                throw new IxdeTroException(ErrorCodes.NotCreateSessionKey, "Не удалось сгенерировать сессионный ключ", _cryptoNativeApi.GetLastError).LogException(_logger);

                            using (hSessionKey)
                            {
                                byte[] recipientPublicKey = _cryptHelper.CryptExportKeySupport(hRecipientExchangeKey,
                                    SafeKeyHandle.InvalidHandle,
                                    CryptExportKeyBlobType.PUBLICKEYBLOB, 0, "открытого ключа получателя");

                                // Importing the recipient public blob with the ephemeral private
                                // key as the import key produces the agreed key hSimpleKey.
                                if (!_cryptoNativeApi.CryptImportKey(hCryptProv, recipientPublicKey,
                                    recipientPublicKey.Length, hEfemerKey, 0, out SafeKeyHandle hSimpleKey))
                                    throw new IxdeTroException(ErrorCodes.NotGoSdToken, "Не удалось получить ключ обмена (ключ согласования)", _cryptoNativeApi.GetLastError).LogException(_logger);

                                using (hSimpleKey)
                                {
                                    // The agreed key's algorithm is switched to KeyExportAlgId
                                    // before it is used as the wrapping key in the export below.
                                    _cryptHelper.CryptSetKeyParamSupport(hSimpleKey, CryptGetKeyParamFlags.KP_ALGID,
                                        BitConverter.GetBytes(KeyExportAlgId), 0, "алгоритма передачи ключей");

                                    // Exported before the session key's padding and mode are set;
                                    // EfemerKey is the unwrapped ephemeral public blob, later
                                    // split by GetEfemerKeyAlgoritm and GetEfemerPublicKey.
                                    result.SessionKey = _cryptHelper.CryptExportKeySupport(hSessionKey, hSimpleKey, CryptExportKeyBlobType.SIMPLEBLOB, 0, "сессионный ключ");
                                    result.EfemerKey = _cryptHelper.CryptExportKeySupport(hEfemerKey, SafeKeyHandle.InvalidHandle, CryptExportKeyBlobType.PUBLICKEYBLOB, 0, "эфемерного ключа");

                                    // Padding mode 4 and CBC are set before the IV is read; the IV
                                    // is taken from the key, not generated here.
                                    _cryptHelper.CryptSetKeyParamSupport(hSessionKey, CryptGetKeyParamFlags.KP_PADDING, BitConverter.GetBytes(4), 0, "установки паддинга шифрования");
                                    _cryptHelper.CryptSetKeyParamSupport(hSessionKey, CryptGetKeyParamFlags.KP_MODE, BitConverter.GetBytes((int)GostCipherMode.CRYPT_MODE_CBC), 0, "режима шифрования");
                                    result.IntiVector = _cryptHelper.CryptGetKeyParamSupport(hSessionKey, CryptGetKeyParamFlags.KP_IV, 0, "вектор инициалищации");

                                    //обязательно с 0 позиции!
                                    destination.Position = 0;
                                    // The IV is written in front of the ciphertext, so destination
                                    // holds the IV and then the encrypted data, and
                                    // GetDataToSerialize embeds both in CipherValue.
                                    destination.Write(result.IntiVector, 0, result.IntiVector.Length);
                                    _cryptHelper.CryptEncryptProcessForStream(hSessionKey, sourceOf, destination);

                                    // The result carries the wrapped session key, the ephemeral
                                    // public blob and the IV; the IV is also already at the start
                                    // of destination.
                                    return result;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
