// Stand-in for the native crypto engine (see CryptoEngine.cs): the GOST algorithms of its messages, on BouncyCastle.
//
// Signed messages: CMS SignedData with GOST R 34.11-2012 digests and GOST R 34.10-2012 signatures (BouncyCastle's CMS).
// Enveloped messages: CMS EnvelopedData, content encrypted with GOST 28147-89 in CFB mode under the CryptoPro-A
// parameter set (algorithm 1.2.643.2.2.21 with its IV and parameter set, as the callers ask); the content key goes
// to each recipient in a KeyTransRecipientInfo holding a GostR3410-KeyTransport structure: an ephemeral key pair on
// the recipient's curve and a random UKM give the key-encryption key by VKO GOST R 34.10-2012 (digest GOST R 34.11-2012
// of the key's size), which encrypts the content key with GOST 28147-89 (ECB, CryptoPro-A S-box) and authenticates it
// with the GOST 28147-89 MAC. The package has no CryptoPro key wrap with key diversification and no MAC with a chosen
// S-box: the key is wrapped without diversification and the MAC uses the package's default S-box.
using System.Collections.Generic;
using System.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.CryptoPro;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using AttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;
using ContentInfo = Org.BouncyCastle.Asn1.Cms.ContentInfo;

namespace TxCryptoEngine
{
    internal static class GostCms
    {
        private static readonly SecureRandom Random = new SecureRandom();
        private static readonly DerObjectIdentifier ParamSet = CryptoProObjectIdentifiers.ID_Gost28147_89_CryptoPro_A_ParamSet;
        private static readonly byte[] SBox = Gost28147Engine.GetSBox("E-A");

        /// <summary>
        /// Digest of a signature algorithm; a digest algorithm stands for itself.
        /// </summary>
        public static string DigestOf(string algorithm) => algorithm switch
        {
            "1.2.643.7.1.1.3.2" => "1.2.643.7.1.1.2.2",
            "1.2.643.7.1.1.3.3" => "1.2.643.7.1.1.2.3",
            "1.2.643.2.2.3" => "1.2.643.2.2.9",
            _ => algorithm
        };

        /// <summary>
        /// Digest of a hash algorithm id of the provider (CALG_*).
        /// </summary>
        public static IDigest Digest(int algId) => algId switch
        {
            0x801E => new Gost3411Digest(),
            0x8021 => new Gost3411_2012_256Digest(),
            0x8022 => new Gost3411_2012_512Digest(),
            _ => null
        };

        public static byte[] Sign(byte[] content, bool attached, AsymmetricKeyParameter key, X509Certificate cert, string digestOid,
            IEnumerable<Attribute> signedAttributes, IEnumerable<X509Certificate> certs)
        {
            var generator = new CmsSignedDataGenerator();
            generator.AddSigner(key, cert, cert.CertificateStructure.SubjectPublicKeyInfo.Algorithm.Algorithm.Id, digestOid,
                new AttributeTable(new Asn1EncodableVector(signedAttributes.ToArray<Asn1Encodable>())), null);
            foreach (var c in certs)
                generator.AddCertificate(c);
            return generator.Generate(new CmsProcessableByteArray(content), attached).GetEncoded();
        }

        public static byte[] Envelope(byte[] content, IEnumerable<X509Certificate> recipients)
        {
            var cek = RandomBytes(32);
            var iv = RandomBytes(8);
            var infos = new Asn1EncodableVector();
            foreach (var cert in recipients)
            {
                var spki = cert.CertificateStructure.SubjectPublicKeyInfo;
                var recipientKey = (ECPublicKeyParameters)PublicKeyFactory.CreateKey(spki);
                var generator = new ECKeyPairGenerator("ECGOST3410");
                generator.Init(new ECKeyGenerationParameters(recipientKey.Parameters, Random));
                var ephemeral = generator.GenerateKeyPair();
                var ukm = RandomBytes(8);
                var kek = Vko((ECPrivateKeyParameters)ephemeral.Private, recipientKey, ukm);
                var transport = new DerSequence(
                    new DerSequence(new DerOctetString(Ecb(true, kek, cek)), new DerOctetString(Mac(kek, ukm, cek))),
                    new DerTaggedObject(false, 0, new DerSequence(ParamSet,
                        new DerTaggedObject(false, 0, SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(ephemeral.Public)),
                        new DerOctetString(ukm))));
                infos.Add(new RecipientInfo(new KeyTransRecipientInfo(
                    new RecipientIdentifier(new IssuerAndSerialNumber(cert.IssuerDN, cert.SerialNumber)),
                    spki.Algorithm, new DerOctetString(transport))));
            }

            var algorithm = new AlgorithmIdentifier(CryptoProObjectIdentifiers.GostR28147Gcfb,
                new Gost28147Parameters(new DerOctetString(iv), ParamSet));
            var encrypted = new EncryptedContentInfo(CmsObjectIdentifiers.Data, algorithm, new DerOctetString(Cfb(true, cek, iv, content)));
            return new ContentInfo(CmsObjectIdentifiers.EnvelopedData,
                new EnvelopedData((OriginatorInfo)null, new DerSet(infos), encrypted, (Asn1Set)null)).GetEncoded(Asn1Encodable.Der);
        }

        /// <summary>
        /// The content of an enveloped message for recipient index with that recipient's key; null when the key does not
        /// open the content key.
        /// </summary>
        public static byte[] Open(EnvelopedData enveloped, int index, AsymmetricKeyParameter key)
        {
            var info = KeyTransRecipientInfo.GetInstance(RecipientInfo.GetInstance(enveloped.RecipientInfos[index]).Info);
            var transport = Asn1Sequence.GetInstance(info.EncryptedKey.GetOctets());
            var encryptedKey = Asn1Sequence.GetInstance(transport[0]);
            var parameters = Asn1Sequence.GetInstance((Asn1TaggedObject)transport[1], false);
            var ephemeral = PublicKeyFactory.CreateKey(SubjectPublicKeyInfo.GetInstance((Asn1TaggedObject)parameters[1], false));
            var ukm = Asn1OctetString.GetInstance(parameters[2]).GetOctets();
            var kek = Vko((ECPrivateKeyParameters)key, ephemeral, ukm);
            var cek = Ecb(false, kek, Asn1OctetString.GetInstance(encryptedKey[0]).GetOctets());
            if (!Arrays.FixedTimeEquals(Mac(kek, ukm, cek), Asn1OctetString.GetInstance(encryptedKey[1]).GetOctets()))
                return null;

            var content = enveloped.EncryptedContentInfo;
            var iv = Gost28147Parameters.GetInstance(content.ContentEncryptionAlgorithm.Parameters).IV.GetOctets();
            return Cfb(false, cek, iv, content.EncryptedContent.GetOctets());
        }

        private static byte[] Vko(ECPrivateKeyParameters key, ICipherParameters publicKey, byte[] ukm)
        {
            var agreement = new ECVkoAgreement(key.Parameters.N.BitLength > 256 ? new Gost3411_2012_512Digest() : new Gost3411_2012_256Digest());
            agreement.Init(new ParametersWithUkm(key, ukm));
            var result = new byte[agreement.AgreementSize];
            agreement.CalculateAgreement(publicKey, result, 0);
            return result.Take(32).ToArray();
        }

        private static byte[] Ecb(bool encrypt, byte[] kek, byte[] data)
        {
            var engine = new Gost28147Engine();
            engine.Init(encrypt, new ParametersWithSBox(new KeyParameter(kek), SBox));
            var result = new byte[data.Length];
            for (var i = 0; i < data.Length; i += 8)
                engine.ProcessBlock(data, i, result, i);
            return result;
        }

        private static byte[] Mac(byte[] kek, byte[] ukm, byte[] cek)
        {
            var mac = new Gost28147Mac();
            mac.Init(new ParametersWithIV(new KeyParameter(kek), ukm));
            mac.BlockUpdate(cek, 0, cek.Length);
            var result = new byte[mac.GetMacSize()];
            mac.DoFinal(result, 0);
            return result;
        }

        private static byte[] Cfb(bool encrypt, byte[] key, byte[] iv, byte[] data)
        {
            var cipher = new BufferedBlockCipher(new CfbBlockCipher(new Gost28147Engine(), 64));
            cipher.Init(encrypt, new ParametersWithIV(new ParametersWithSBox(new KeyParameter(key), SBox), iv));
            return cipher.DoFinal(data);
        }

        private static byte[] RandomBytes(int length)
        {
            var bytes = new byte[length];
            Random.NextBytes(bytes);
            return bytes;
        }
    }
}
