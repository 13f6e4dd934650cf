// Stand-in for the native crypto engine (see CryptoEngine.cs): certificate stores and certificate contexts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace TxCryptoEngine
{
    /// <summary>
    /// A certificate of a store: its encoding and, for a store folder, the key container file beside it.
    /// </summary>
    internal sealed class StoreEntry
    {
        public StoreEntry(byte[] raw, string keyPath)
        {
            Raw = raw;
            KeyPath = keyPath;
            Cert = new X509CertificateParser().ReadCertificate(raw);
        }

        public byte[] Raw { get; }

        public string KeyPath { get; }

        public X509Certificate Cert { get; }

        public byte[] Thumbprint => SHA1.HashData(Raw);
    }

    /// <summary>
    /// A certificate store: a folder `&lt;root&gt;/&lt;location&gt;/&lt;name&gt;` of `*.cer` files (DER), each with
    /// its private key in a `.key` file of the same name (PKCS#8 DER) where the certificate has a key container; or the
    /// certificates carried in a signed message. The folder is read when the store is opened.
    /// </summary>
    internal sealed class CertStore
    {
        /// <summary>
        /// Environment variable naming the folder that holds the store folders.
        /// </summary>
        public const string RootVariable = "TX_CRYPTO_STORE";

        public CertStore(IEnumerable<StoreEntry> entries)
        {
            Entries = entries.ToList();
        }

        public List<StoreEntry> Entries { get; }

        public static string Root => Environment.GetEnvironmentVariable(RootVariable) is { Length: > 0 } root
            ? root
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TxCryptoEngine");

        public static CertStore OpenFolder(string location, string name)
        {
            var folder = Path.Combine(Root, location, name);
            Directory.CreateDirectory(folder);
            return new CertStore(Directory.GetFiles(folder, "*.cer").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new StoreEntry(File.ReadAllBytes(f), File.Exists(Path.ChangeExtension(f, ".key")) ? Path.ChangeExtension(f, ".key") : null)));
        }
    }

    /// <summary>
    /// A certificate context (CERT_CONTEXT with its CERT_INFO) in unmanaged memory, counted by references: each
    /// duplicate adds one, each free takes one, and the last frees the memory.
    /// </summary>
    internal sealed class CertContext : IDisposable
    {
        private readonly NativeBlocks _blocks = new NativeBlocks();
        private byte[] _keyProvInfo;

        public CertContext(StoreEntry entry, int index)
        {
            Entry = entry;
            Index = index;
            var tbs = entry.Cert.CertificateStructure.TbsCertificate;
            var spki = tbs.SubjectPublicKeyInfo;
            var publicKey = spki.PublicKey.GetBytes();
            var info = new CERT_INFO
            {
                dwVersion = entry.Cert.Version - 1,
                SerialNumber = _blocks.Blob(SerialBlob(entry.Cert.SerialNumber)),
                SignatureAlgorithm = AlgorithmId(tbs.Signature),
                Issuer = _blocks.Blob(tbs.Issuer.GetDerEncoded()),
                NotBefore = FileTime(entry.Cert.NotBefore),
                NotAfter = FileTime(entry.Cert.NotAfter),
                Subject = _blocks.Blob(tbs.Subject.GetDerEncoded()),
                SubjectPublicKeyInfo = new CERT_PUBLIC_KEY_INFO
                {
                    Algorithm = AlgorithmId(spki.Algorithm),
                    PublicKey = new CRYPT_BIT_BLOB { cbData = publicKey.Length, pbData = _blocks.Bytes(publicKey) }
                }
            };
            CertInfo = _blocks.Struct(info);
            Handle = _blocks.Struct(new CERT_CONTEXT
            {
                dwCertEncodingType = CommonConstants.X509_ASN_ENCODING | CommonConstants.PKCS_7_ASN_ENCODING,
                pbCertEncoded = _blocks.Bytes(entry.Raw),
                cbCertEncoded = (uint)entry.Raw.Length,
                pCertInfo = CertInfo
            });
        }

        public StoreEntry Entry { get; }

        /// <summary>
        /// Position of the certificate in the store it was taken from (for enumeration).
        /// </summary>
        public int Index { get; }

        public IntPtr Handle { get; }

        public IntPtr CertInfo { get; }

        public int References { get; set; } = 1;

        /// <summary>
        /// CRYPT_KEY_PROV_INFO of the key container (container name: the key file), or null without a container.
        /// </summary>
        public byte[] KeyProvInfo => Entry.KeyPath == null ? null : _keyProvInfo ??= NativeBlocks.StructBytes(new CRYPT_KEY_PROV_INFO
        {
            pwszContainerName = _blocks.WideString(Entry.KeyPath),
            pwszProvName = _blocks.WideString(CryptoEngine.ProviderName),
            dwProvType = CryptoEngine.ProviderType,
            dwKeySpec = 1
        });

        /// <summary>
        /// Serial number as CryptoAPI keeps it: the integer's bytes, least significant first.
        /// </summary>
        public static byte[] SerialBlob(Org.BouncyCastle.Math.BigInteger serial) => serial.ToByteArray().Reverse().ToArray();

        public static Org.BouncyCastle.Math.BigInteger SerialFromBlob(byte[] blob) =>
            new Org.BouncyCastle.Math.BigInteger(blob.Reverse().ToArray());

        private CRYPT_ALGORITHM_IDENTIFIER AlgorithmId(AlgorithmIdentifier algorithm) => new CRYPT_ALGORITHM_IDENTIFIER
        {
            pszObjId = algorithm.Algorithm.Id,
            Parameters = algorithm.Parameters == null ? default : _blocks.Blob(algorithm.Parameters.ToAsn1Object().GetDerEncoded())
        };

        private static FILETIME FileTime(DateTime time)
        {
            var value = time.ToFileTimeUtc();
            return new FILETIME { dwLowDateTime = (int)(value & 0xFFFFFFFF), dwHighDateTime = (int)(value >> 32) };
        }

        public void Dispose() => _blocks.Dispose();
    }
}
