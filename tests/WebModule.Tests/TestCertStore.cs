/*
 * Builds throwaway certificate material with BouncyCastle and points the process-wide
 * TX_CRYPTO_STORE variable at it, so any code that reads that variable finds these stores.
 * Construction creates one CA key and writes the CA certificate into Root without a key. It then
 * issues the sender, recipient and expired personal certificates, each with a fresh key and signed
 * by the CA key. AddPersonal and Remove change the My store afterwards. Dispose clears the
 * variable and deletes the folder, and the variable always names the folder of the instance
 * constructed most recently.
 */
using System;
using System.IO;
using Org.BouncyCastle.Asn1.CryptoPro;
using Org.BouncyCastle.Asn1.Rosstandart;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace WebModule.Tests
{
    /// <summary>
    /// Certificates and keys of a test CA, a sender, a recipient and an expired certificate (GOST R 34.10-2012, 256
    /// bits), written into a temporary folder laid out as the crypto engine's certificate stores
    /// (TX_CRYPTO_STORE/CurrentUser/{My,Root}; a key file beside each personal certificate).
    /// </summary>
    internal sealed class TestCertStore : IDisposable
    {
        private static readonly SecureRandom Random = new SecureRandom();
        /// <summary>
        /// The field initialiser runs before the constructor body, so the CA key already exists
        /// when the constructor's first Issue call signs with it.
        /// </summary>
        private readonly AsymmetricCipherKeyPair _caKey = NewKey();

        public TestCertStore()
        {
            Root = Path.Combine(Path.GetTempPath(), "txcrypto-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("TX_CRYPTO_STORE", Root);
            Write("Root", "ca", Issue("CN=Test CA", _caKey, 1, DateTime.UtcNow.AddYears(1)), null);
            SenderThumb = Write("My", "sender", NewKey(), 2, DateTime.UtcNow.AddYears(1));
            RecipientThumb = Write("My", "recipient", NewKey(), 3, DateTime.UtcNow.AddYears(1));
            // A notAfter of yesterday, with Issue setting NotBefore two years earlier, yields a
            // certificate that is already past its validity period.
            ExpiredThumb = Write("My", "expired", NewKey(), 4, DateTime.UtcNow.AddDays(-1));
        }

        public string Root { get; }

        public string SenderThumb { get; }

        public string RecipientThumb { get; }

        public string ExpiredThumb { get; }

        /// <summary>
        /// Takes a personal certificate and its key out of the store.
        /// </summary>
        public void Remove(string name)
        {
            File.Delete(Path.Combine(Root, "CurrentUser", "My", name + ".cer"));
            File.Delete(Path.Combine(Root, "CurrentUser", "My", name + ".key"));
        }

        /// <summary>
        /// A personal certificate and its key under the given subject (X509Name form); gives its thumbprint.
        /// </summary>
        public string AddPersonal(string name, string subject)
        {
            var key = NewKey();
            // Every certificate added this way gets serial 5, because each call passes the same
            // value.
            return Write("My", name, Issue(subject, key, 5, DateTime.UtcNow.AddYears(1)), key.Private);
        }

        private string Write(string store, string name, AsymmetricCipherKeyPair key, long serial, DateTime notAfter) =>
            Write(store, name, Issue("CN=" + name, key, serial, notAfter), key.Private);

        private string Write(string store, string name, X509Certificate cert, AsymmetricKeyParameter key)
        {
            var folder = Path.Combine(Root, "CurrentUser", store);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, name + ".cer"), cert.GetEncoded());
            if (key != null)
                File.WriteAllBytes(Path.Combine(folder, name + ".key"), PrivateKeyInfoFactory.CreatePrivateKeyInfo(key).GetEncoded());
            // The thumbprint is the uppercase hex SHA-1 of the DER encoding, 40 characters long.
            // The constructor discards the CA's thumbprint and keeps only those of the personal
            // certificates.
            return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(cert.GetEncoded()));
        }

        private X509Certificate Issue(string subject, AsymmetricCipherKeyPair key, long serial, DateTime notAfter)
        {
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(serial));
            // Every certificate names the test CA as issuer, including the CA's own, which is
            // therefore self-issued and signed with _caKey.
            generator.SetIssuerDN(new X509Name("CN=Test CA"));
            generator.SetSubjectDN(new X509Name(subject));
            generator.SetNotBefore(notAfter.AddYears(-2));
            generator.SetNotAfter(notAfter);
            generator.SetPublicKey(key.Public);
            return generator.Generate(new Asn1SignatureFactory("GOST3411-2012-256WITHECGOST3410-2012-256", _caKey.Private));
        }

        private static AsymmetricCipherKeyPair NewKey()
        {
            var paramSet = RosstandartObjectIdentifiers.id_tc26_gost_3410_12_256_paramSetA;
            var generator = new ECKeyPairGenerator("ECGOST3410");
            generator.Init(new ECKeyGenerationParameters(new ECGost3410Parameters(
                new ECNamedDomainParameters(paramSet, ECGost3410NamedCurves.GetByOid(paramSet)), paramSet,
                RosstandartObjectIdentifiers.id_tc26_gost_3411_12_256, null), Random));
            return generator.GenerateKeyPair();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TX_CRYPTO_STORE", null);
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
        }
    }
}
