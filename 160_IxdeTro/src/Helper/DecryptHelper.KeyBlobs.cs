/*
 * Parses a BER-encoded GOST key transport into the native structures needed to import a session
 * key. GetKeyBlobsFromEncrypted reads the encrypted key, its MAC, the optional parameter set OID,
 * the sender's ephemeral public key and the UKM. It checks their sizes and fills a
 * CRYPT_SIMPLEBLOB through CopyTo. The public key is returned as a pointer to a
 * CERT_PUBLIC_KEY_INFO allocated in the given HeapBlockRetainer.
 */
using System;
using System.Formats.Asn1;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using IxdeTro.Interface.Exceptions;
using IxdeTro.SignHashHelper;

namespace IxdeTro.Helper
{
    internal partial class DecryptHelper
    {
        /// <summary>
        /// Fixed header fields written into every SIMPLEBLOB built here; the values are used as
        /// they stand.
        /// </summary>
        private const byte SimpleBlobType = 0x1;
        private const byte BlobVersion = 0x20;
        private const uint SessionKeyAlgId = 0x661E;
        private const uint KeyExportAlgId = 0x661F;
        private const uint G28147Magic = 0x374A51FD;

        /// <summary>
        /// Разбирает зашифрованный ключ (транспорт ключа ГОСТ Р 34.10, как его пишет EncryptHelper) на
        /// SIMPLEBLOB сессионного ключа и открытый ключ отправителя. Структура открытого ключа и все данные,
        /// на которые она ссылается, живут в hbr.
        /// </summary>
        private unsafe (CRYPT_SIMPLEBLOB, IntPtr) GetKeyBlobsFromEncrypted(byte[] bEncryptedKey, HeapBlockRetainer hbr)
        {
            // Context-specific tag [0], under which both the transport parameters and the
            // ephemeral key are implicitly tagged sets.
            var context0 = new Asn1Tag(TagClass.ContextSpecific, 0);
            try
            {
                // Expected layout: SEQUENCE { SEQUENCE { OCTET STRING key, OCTET STRING mac }, [0]
                // { OID optional, [0] { SEQUENCE { OID, params optional }, BIT STRING }, OCTET
                // STRING ukm } }.
                var transport = new AsnReader(bEncryptedKey, AsnEncodingRules.BER).ReadSequence();

                var sessionEncryptedKey = transport.ReadSequence();
                var encryptedKey = sessionEncryptedKey.ReadOctetString();
                var macKey = sessionEncryptedKey.ReadOctetString();

                var transportParameters = transport.ReadSetOf(true, context0);
                string paramSetOid = null;
                // The parameter set OID is optional and is read only when the next tag is an
                // OBJECT IDENTIFIER.
                if (transportParameters.PeekTag().HasSameClassAndValue(Asn1Tag.ObjectIdentifier))
                    paramSetOid = transportParameters.ReadObjectIdentifier();

                var ephemeralPublicKey = transportParameters.ReadSetOf(true, context0);
                var algorithm = ephemeralPublicKey.ReadSequence();
                var algorithmOid = algorithm.ReadObjectIdentifier();
                // Absent algorithm parameters become an empty array, which gives a zero-length
                // parameter blob below.
                var algorithmParameters = algorithm.HasData ? algorithm.ReadEncodedValue().ToArray() : Array.Empty<byte>();
                var publicKey = ephemeralPublicKey.ReadBitString(out _);

                var ukm = transportParameters.ReadOctetString();

                // Sizes are checked only after the whole structure has been read. They must match
                // the fixed blob fields exactly: a 32-byte key, a 4-byte MAC and an 8-byte UKM.
                if (encryptedKey.Length != 32 || macKey.Length != 4 || ukm.Length != 8)
                    throw new TxArgumentException("Неверный размер зашифрованного ключа");

                var simpleBlob = new CRYPT_SIMPLEBLOB
                {
                    bType = SimpleBlobType,
                    bVersion = BlobVersion,
                    aiKeyAlg = SessionKeyAlgId,
                    Magic = G28147Magic,
                    EncryptKeyAlgId = KeyExportAlgId
                };
                CopyTo(ukm, simpleBlob.bSV, 8);
                CopyTo(encryptedKey, simpleBlob.bEncryptedKey, 32);
                CopyTo(macKey, simpleBlob.bMacKey, 4);
                // The OID is re-encoded as DER SEQUENCE { OID } and must fit the 16-byte field; a
                // longer encoding makes CopyTo throw TxArgumentException.
                if (paramSetOid != null)
                {
                    var writer = new AsnWriter(AsnEncodingRules.DER);
                    writer.PushSequence();
                    writer.WriteObjectIdentifier(paramSetOid);
                    writer.PopSequence();
                    CopyTo(writer.Encode(), simpleBlob.bEncryptionParamSet, 16);
                }

                // Parameter and key bytes are copied into hbr, and the returned structure pointer
                // refers to that memory.
                var publicKeyInfo = new CERT_PUBLIC_KEY_INFO
                {
                    Algorithm = new CRYPT_ALGORITHM_IDENTIFIER(algorithmOid)
                    {
                        Parameters = new CRYPTOAPI_BLOB
                        {
                            cbData = algorithmParameters.Length,
                            pbData = hbr.AllocBytes(algorithmParameters)
                        }
                    },
                    PublicKey = new CRYPT_BIT_BLOB
                    {
                        cbData = publicKey.Length,
                        pbData = hbr.AllocBytes(publicKey)
                    }
                };

                return (simpleBlob, hbr.AllocStruct(publicKeyInfo));
            }
            catch (AsnContentException ex)
            {
                // Only ASN.1 format errors become XmlDecryptException with InvalidFormat; size
                // errors leave the method as TxArgumentException.
                throw LoggerHelper.LogException(new XmlDecryptException(ErrorCodes.InvalidFormat,
                    "Неверный формат зашифрованного ключа", ex), _logger);
            }
        }

        private static unsafe void CopyTo(byte[] source, byte* destination, int capacity)
        {
            // A shorter source fills only its own length. The rest of the destination keeps its
            // earlier bytes, which are zero in the fields of a newly created blob.
            if (source.Length > capacity)
                throw new TxArgumentException("Неверный размер зашифрованного ключа");
            for (var i = 0; i < source.Length; i++)
                destination[i] = source[i];
        }
    }
}
