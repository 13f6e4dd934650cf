// Stand-in for the native crypto engine (see CryptoEngine.cs): signed and enveloped CMS messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonDelegate;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.CommonObject.UnsafeStructVersion;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using AttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;
using ContentInfo = Org.BouncyCastle.Asn1.Cms.ContentInfo;

namespace TxCryptoEngine
{
    /// <summary>
    /// A message being encoded or decoded. Its data is taken in by updates; at the final update an encoded message,
    /// or the content of a decoded one, goes out through the stream callback in one piece. A detached signature is
    /// followed by its content, each closed by its own final update.
    /// </summary>
    internal sealed class CryptMsg : IDisposable
    {
        public StreamOutputCallbackDelegate Output { get; init; }

        public IntPtr OutputArg { get; init; }

        public bool Detached { get; init; }

        /// <summary>
        /// Encoder of the whole content, for a message being encoded.
        /// </summary>
        public Func<byte[], byte[]> Encoder { get; init; }

        public MemoryStream Data { get; } = new MemoryStream();

        public MemoryStream Content { get; } = new MemoryStream();

        public bool DataFinal { get; set; }

        public CmsSignedData Signed { get; set; }

        public EnvelopedData Enveloped { get; set; }

        public AsymmetricKeyParameter DecryptKey { get; set; }

        public int RecipientIndex { get; set; }

        public NativeBlocks Blocks { get; } = new NativeBlocks();

        public void Emit(byte[] data)
        {
            // Without a stream callback the output is dropped, and no parameter below gives the
            // content either, whereas CryptoAPI keeps the content of a message opened without
            // streaming for CMSG_CONTENT_PARAM.
            if (Output == null)
                return;
            var ptr = Marshal.AllocHGlobal(Math.Max(data.Length, 1));
            try
            {
                Marshal.Copy(data, 0, ptr, data.Length);
                // All output goes out in one call flagged final, whereas CryptoAPI may call the
                // stream callback many times, with pieces, as updates come in.
                Output(OutputArg, ptr, data.Length, true);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        public void Dispose() => Blocks.Dispose();
    }

    public unsafe partial class CryptoEngine
    {
        private const uint CMSG_SIGNED = 2;
        private const uint CMSG_ENVELOPED = 3;
        private const uint CMSG_DETACHED_FLAG = 4;
        private const string GostContentEncryption = "1.2.643.2.2.21";

        public SafeCryptMsgHandle CryptMsgOpenToEncode(uint encoding, uint flags, uint msgType, ref CMSG_ENVELOPED_ENCODE_INFO encodeInfo, string innerContentObjId, ref CMSG_STREAM_INFO streamInfo)
        {
            // Only enveloped messages with this one content encryption algorithm are made here,
            // and anything else fails with NTE_BAD_ALGID, whereas CryptoAPI takes any algorithm
            // its provider supports; innerContentObjId is ignored, where CryptoAPI records it as
            // the inner content type.
            if (msgType != CMSG_ENVELOPED || encodeInfo.ContentEncryptionAlgorithm.pszObjId != GostContentEncryption)
                return FailMsg(NTE_BAD_ALGID);

            var recipients = new List<X509Certificate>();
            for (var i = 0; i < encodeInfo.cRecipients; i++)
            {
                var context = ContextOfCertInfo(Marshal.ReadIntPtr(encodeInfo.rgpRecipients, i * IntPtr.Size));
                // A recipient CERT_INFO that gives no engine context fails with E_INVALIDARG,
                // whereas CryptoAPI needs only the public key in the CERT_INFO.
                if (context == null)
                    return FailMsg(E_INVALIDARG);
                recipients.Add(context.Entry.Cert);
            }

            return OpenMessage(new CryptMsg
            {
                Output = streamInfo.pfnStreamOutput,
                OutputArg = streamInfo.pvArg,
                Encoder = content => GostCms.Envelope(content, recipients)
            });
        }

        /// <summary>
        /// A signed message by one signer whose certificate (pCertInfo) and private key (hCryptProv) are the engine's,
        /// with the signed attributes and certificates given.
        /// </summary>
        public SafeCryptMsgHandle CryptMsgOpenToEncode(uint encoding, uint flags, uint msgType, ref CMSG_SIGNED_ENCODE_INFO encodeInfo, string innerContentObjId, ref CMSG_STREAM_INFO streamInfo)
        {
            // One signer only, else ERROR_CALL_NOT_IMPLEMENTED, whereas CryptoAPI also encodes
            // signed messages with no signer or with several.
            if (msgType != CMSG_SIGNED || encodeInfo.cSigners != 1)
                return FailMsg(ERROR_CALL_NOT_IMPLEMENTED);

            var signer = Marshal.PtrToStructure<CMSG_SIGNER_ENCODE_INFO>(encodeInfo.rgSigners);
            var cert = ContextOfCertInfo(signer.pCertInfo)?.Entry.Cert;
            var key = Target<Provider>(signer.hCryptProv)?.Key;
            if (cert == null || key == null || signer.pvHashAuxInfo != IntPtr.Zero)
                return FailMsg(key == null ? NTE_NO_KEY : E_INVALIDARG);

            var attributes = new List<Attribute>();
            for (var i = 0; i < signer.cAuthAttr; i++)
            {
                var attribute = Marshal.PtrToStructure<CRYPT_ATTRIBUTE>(signer.rgAuthAttr + i * Marshal.SizeOf<CRYPT_ATTRIBUTE>());
                var values = Enumerable.Range(0, (int)attribute.cValue)
                    .Select(j => Asn1Object.FromByteArray(NativeBlocks.Read(Marshal.PtrToStructure<CRYPTOAPI_BLOB>(attribute.rgValue + j * Marshal.SizeOf<CRYPTOAPI_BLOB>()))))
                    .ToArray<Asn1Encodable>();
                attributes.Add(new Attribute(new DerObjectIdentifier(Marshal.PtrToStringAnsi(attribute.pszObjId)), new DerSet(values)));
            }

            // Only the certificates are carried over; the CRLs and unsigned attributes that
            // CryptoAPI puts into the message are not read, and neither is innerContentObjId.
            var parser = new X509CertificateParser();
            var certs = new List<X509Certificate>();
            for (var i = 0; i < encodeInfo.cCertEncoded; i++)
                certs.Add(parser.ReadCertificate(NativeBlocks.Read(Marshal.PtrToStructure<CRYPTOAPI_BLOB>(encodeInfo.rgCertEncoded + i * Marshal.SizeOf<CRYPTOAPI_BLOB>()))));
            var digest = GostCms.DigestOf(signer.HashAlgorithm.pszObjId);
            var attached = (flags & CMSG_DETACHED_FLAG) == 0;

            return OpenMessage(new CryptMsg
            {
                Output = streamInfo.pfnStreamOutput,
                OutputArg = streamInfo.pvArg,
                Encoder = content => GostCms.Sign(content, attached, key, cert, digest, attributes, certs)
            });
        }

        public SafeCryptMsgHandle CryptMsgOpenToDecode(MsgEncodingType encoding, uint flags, uint msgType, IntPtr hProv, IntPtr recipientInfo, ref CMSG_STREAM_INFO streamInfo, ITxCryptoTokenLogon tokenLogon) =>
            OpenMessage(new CryptMsg
            {
                Output = streamInfo.pfnStreamOutput,
                OutputArg = streamInfo.pvArg,
                Detached = (flags & CMSG_DETACHED_FLAG) != 0
            });

        public SafeCryptMsgHandle CryptMsgOpenToDecode(MsgEncodingType encoding, uint flags, uint msgType, IntPtr hProv, IntPtr recipientInfo, IntPtr streamInfo, ITxCryptoTokenLogon tokenLogon)
        {
            if (streamInfo == IntPtr.Zero)
                return OpenMessage(new CryptMsg { Detached = (flags & CMSG_DETACHED_FLAG) != 0 });
            var info = Marshal.PtrToStructure<CMSG_STREAM_INFO>(streamInfo);
            return CryptMsgOpenToDecode(encoding, flags, msgType, hProv, recipientInfo, ref info, tokenLogon);
        }

        private static SafeCryptMsgHandle OpenMessage(CryptMsg message) => new SafeCryptMsgHandle(NewHandle(message));

        private static SafeCryptMsgHandle FailMsg(int error)
        {
            Fail(error);
            return new SafeCryptMsgHandle();
        }

        public bool CryptMsgUpdate(SafeCryptMsgHandle hMsg, IntPtr data, int dataLen, bool final) =>
            CryptMsgUpdate(hMsg, NativeBlocks.Read(data, data == IntPtr.Zero ? 0 : dataLen), dataLen, final);

        public bool CryptMsgUpdate(SafeCryptMsgHandle hMsg, byte[] data, int dataLen, bool final)
        {
            var message = Target<CryptMsg>(hMsg.DangerousGetHandle());
            if (message == null)
                return Fail(E_INVALIDARG);

            // A detached signature is complete before its content comes.
            var target = message.Detached && message.DataFinal ? message.Content : message.Data;
            target.Write(data, 0, Math.Min(dataLen, data.Length));
            if (!final || target != message.Data)
                return true;

            message.DataFinal = true;
            try
            {
                if (message.Encoder != null)
                {
                    message.Emit(message.Encoder(message.Data.ToArray()));
                    return true;
                }
                return Decode(message);
            }
            catch (Exception)
            {
                return Fail(message.Encoder != null ? NTE_BAD_DATA : CRYPT_E_ASN1_ERROR);
            }
        }

        /// <summary>
        /// Reads the whole message; an attached signature hands out its content, an enveloped message its decrypted
        /// content once the key is there.
        /// </summary>
        private static bool Decode(CryptMsg message)
        {
            var data = message.Data.ToArray();
            var info = ContentInfo.GetInstance(Asn1Object.FromByteArray(data));
            if (info.ContentType.Equals(CmsObjectIdentifiers.SignedData))
            {
                message.Signed = new CmsSignedData(data);
                if (!message.Detached && SignedData.GetInstance(info.Content).EncapContentInfo.Content is Asn1OctetString content)
                    message.Emit(content.GetOctets());
                return true;
            }

            // Only signed and enveloped messages are decoded; data, hashed and the other types
            // that CryptoAPI decodes fail here with CRYPT_E_INVALID_MSG_TYPE.
            if (!info.ContentType.Equals(CmsObjectIdentifiers.EnvelopedData))
                return Fail(CRYPT_E_INVALID_MSG_TYPE);
            message.Enveloped = EnvelopedData.GetInstance(info.Content);
            return message.DecryptKey == null || DecryptContent(message);
        }

        private static bool DecryptContent(CryptMsg message)
        {
            var content = GostCms.Open(message.Enveloped, message.RecipientIndex, message.DecryptKey);
            if (content == null)
                return Fail(NTE_BAD_DATA);
            message.Emit(content);
            return true;
        }

        public bool CryptMsgGetParam(SafeCryptMsgHandle hMsg, CryptMsgParamType param, int index, byte[] data, ref int dataLen)
        {
            var value = GetParam(Target<CryptMsg>(hMsg.DangerousGetHandle()), param, index);
            return value != null && CopyOut(value, data, ref dataLen);
        }

        public bool CryptMsgGetParam(SafeCryptMsgHandle hMsg, CryptMsgParamType param, int index, IntPtr data, ref int dataLen)
        {
            var value = GetParam(Target<CryptMsg>(hMsg.DangerousGetHandle()), param, index);
            if (value == null)
                return false;
            var buffer = data == IntPtr.Zero ? null : new byte[dataLen];
            if (!CopyOut(value, buffer, ref dataLen))
                return false;
            if (buffer != null)
                Marshal.Copy(value, 0, data, value.Length);
            return true;
        }

        public bool CryptMsgGetParam(SafeCryptMsgHandle hMsg, CryptMsgParamType param, int index, ref int data, ref int dataLen)
        {
            var value = GetParam(Target<CryptMsg>(hMsg.DangerousGetHandle()), param, index);
            if (value == null || value.Length != sizeof(int))
                return value == null ? false : Fail(E_INVALIDARG);
            data = BitConverter.ToInt32(value, 0);
            dataLen = sizeof(int);
            return true;
        }

        public bool CryptMsgGetParam(SafeCryptMsgHandle hMsg, CryptMsgParamType param, int index, ref CryptMsgType data, ref int dataLen)
        {
            var value = 0;
            if (!CryptMsgGetParam(hMsg, param, index, ref value, ref dataLen))
                return false;
            data = (CryptMsgType)value;
            return true;
        }

        /// <summary>
        /// The bytes of a message parameter; structures point into memory that the message holds until it is closed.
        /// </summary>
        private static byte[] GetParam(CryptMsg message, CryptMsgParamType param, int index)
        {
            if (message == null)
            {
                Fail(E_INVALIDARG);
                return null;
            }
            // Parameters come only after the final update has read the whole message, whereas
            // CryptoAPI streaming gives them once the header has been parsed.
            if (message.Signed == null && message.Enveloped == null)
            {
                Fail(CRYPT_E_STREAM_MSG_NOT_READY);
                return null;
            }

            var signers = message.Signed?.GetSignerInfos().GetSigners().ToList();
            var recipients = message.Enveloped?.RecipientInfos;
            switch (param)
            {
                case CryptMsgParamType.Type:
                    return BitConverter.GetBytes((int)(signers != null ? CryptMsgType.Signed : CryptMsgType.Enveloped));
                case CryptMsgParamType.InnerContentObjId:
                    var contentType = signers != null ? message.Signed.SignedContentType : message.Enveloped.EncryptedContentInfo.ContentType;
                    return Encoding.ASCII.GetBytes(contentType.Id + '\0');
                case CryptMsgParamType.SignerCount when signers != null:
                    return BitConverter.GetBytes(signers.Count);
                case CryptMsgParamType.SignerCertInfo when signers != null && index < signers.Count:
                    return IssuerAndSerial(message, signers[index].SignerID.Issuer, signers[index].SignerID.SerialNumber);
                case CryptMsgParamType.SignedAttributes when signers != null && index < signers.Count:
                    return Attributes(message, signers[index].SignedAttributes);
                case CryptMsgParamType.CMSG_RECIPIENT_COUNT_PARAM when recipients != null:
                    return BitConverter.GetBytes(recipients.Count);
                case CryptMsgParamType.CMSG_RECIPIENT_INFO_PARAM when recipients != null && index < recipients.Count:
                    var recipient = KeyTransRecipientInfo.GetInstance(RecipientInfo.GetInstance(recipients[index]).Info);
                    var id = IssuerAndSerialNumber.GetInstance(recipient.RecipientIdentifier.ID);
                    return IssuerAndSerial(message, id.Issuer, id.SerialNumber.Value);
                // Any other parameter, such as the content, the message's certificates or a
                // signer's unsigned attributes, fails here with CRYPT_E_INVALID_MSG_TYPE, though
                // CryptoAPI serves them.
                default:
                    Fail(CRYPT_E_INVALID_MSG_TYPE);
                    return null;
            }
        }

        /// <summary>
        /// CERT_INFO with only the issuer and serial number set.
        /// </summary>
        private static byte[] IssuerAndSerial(CryptMsg message, X509Name issuer, Org.BouncyCastle.Math.BigInteger serial) =>
            NativeBlocks.StructBytes(new CERT_INFO
            {
                Issuer = message.Blocks.Blob(issuer.GetDerEncoded()),
                SerialNumber = message.Blocks.Blob(CertContext.SerialBlob(serial))
            });

        /// <summary>
        /// CRYPT_ATTRIBUTES of the attributes, each value DER-encoded.
        /// </summary>
        private static byte[] Attributes(CryptMsg message, AttributeTable table)
        {
            var attributes = table?.ToAsn1EncodableVector().Select(Attribute.GetInstance).ToList() ?? new List<Attribute>();
            var items = attributes.Select(a =>
            {
                var values = a.AttrValues.Select(v => message.Blocks.Blob(v.GetDerEncoded()))
                    .Select(b => new DATA_BLOB_unsafe { cbData = (uint)b.cbData, pbData = b.pbData }).ToList();
                return new CRYPT_ATTRIBUTE_unsafe
                {
                    pszObjId = message.Blocks.Ansi(a.AttrType.Id),
                    cValue = (uint)values.Count,
                    rgValue = (DATA_BLOB_unsafe*)message.Blocks.Array(values)
                };
            }).ToList();
            return NativeBlocks.StructBytes(new CRYPT_ATTRIBUTES_unsafe
            {
                cAttr = (uint)items.Count,
                rgAttr = (CRYPT_ATTRIBUTE_unsafe*)message.Blocks.Array(items)
            });
        }

        /// <summary>
        /// Checks the signature of the signer with the issuer and serial number of certInfo against certInfo's public key.
        /// </summary>
        public bool CryptMsgControl(SafeCryptMsgHandle hMsg, int flags, MsgControlType ctrlType, ref CERT_INFO certInfo)
        {
            var message = Target<CryptMsg>(hMsg.DangerousGetHandle());
            // Only the signature check is served; other controls that CryptoAPI carries out on a
            // message fail here with CRYPT_E_INVALID_MSG_TYPE.
            if (ctrlType != MsgControlType.VerifyCertSing || message?.Signed == null)
                return Fail(CRYPT_E_INVALID_MSG_TYPE);

            var issuer = X509Name.GetInstance(Asn1Object.FromByteArray(NativeBlocks.Read(certInfo.Issuer)));
            var serial = CertContext.SerialFromBlob(NativeBlocks.Read(certInfo.SerialNumber));
            var signed = message.Detached
                ? new CmsSignedData(new CmsProcessableByteArray(message.Content.ToArray()), message.Data.ToArray())
                : message.Signed;
            var signer = signed.GetSignerInfos().GetSigners()
                .FirstOrDefault(s => serial.Equals(s.SignerID.SerialNumber) && issuer.Equivalent(s.SignerID.Issuer));
            if (signer == null)
                return Fail(CRYPT_E_SIGNER_NOT_FOUND);

            var algorithm = certInfo.SubjectPublicKeyInfo.Algorithm;
            var parameters = NativeBlocks.Read(algorithm.Parameters);
            var publicKey = new SubjectPublicKeyInfo(
                new AlgorithmIdentifier(new DerObjectIdentifier(algorithm.pszObjId), parameters.Length == 0 ? null : Asn1Object.FromByteArray(parameters)),
                NativeBlocks.Read(certInfo.SubjectPublicKeyInfo.PublicKey.pbData, certInfo.SubjectPublicKeyInfo.PublicKey.cbData));
            try
            {
                return signer.Verify(PublicKeyFactory.CreateKey(publicKey)) || Fail(NTE_BAD_SIGNATURE);
            }
            catch (Exception)
            {
                return Fail(NTE_BAD_SIGNATURE);
            }
        }

        /// <summary>
        /// Decrypts an enveloped message for recipient dwRecipientIndex with the private key of hKey; the content goes
        /// out once the whole message is in.
        /// </summary>
        public bool CryptMsgControl(SafeCryptMsgHandle hMsg, int flags, int ctrlType, ref CMSG_CTRL_DECRYPT_PARA decryptPara)
        {
            var message = Target<CryptMsg>(hMsg.DangerousGetHandle());
            var key = Target<Provider>(decryptPara.hKey?.DangerousGetHandle() ?? IntPtr.Zero)?.Key;
            if (ctrlType != (int)MsgControlType.Decrypt || message == null || message.Signed != null)
                return Fail(CRYPT_E_INVALID_MSG_TYPE);
            if (key == null)
                return Fail(NTE_NO_KEY);

            message.DecryptKey = key;
            message.RecipientIndex = decryptPara.dwRecipientIndex;
            try
            {
                return message.Enveloped == null || DecryptContent(message);
            }
            catch (Exception)
            {
                return Fail(NTE_BAD_DATA);
            }
        }

        public bool CryptMsgClose(IntPtr hMsg)
        {
            Target<CryptMsg>(hMsg)?.Dispose();
            return FreeHandle(hMsg);
        }
    }
}
