/*
 * Turns certificate data from two sources into application values. Native CryptoAPI pointers are
 * read as managed copies of CERT_CONTEXT and CERT_INFO. .NET X509Certificate2 objects are parsed
 * again with BouncyCastle so their subject and issuer names can be walked as ASN.1.
 * CreateCertInfoFromX509CertInfo fills a new ICertInfo from the certificate's properties, then
 * runs the subject parser before the issuer parser. Dash-separated hex serials and thumbprints are
 * flattened, and serials are also put in reverse byte order.
 */
using Microsoft.Win32.SafeHandles;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.Handles;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.X509;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Support.CertInfo;
using IxdeTro.Model.CertInfo;
using Microsoft.Extensions.Logging;
using System.Text;
using IxdeTro.InternalInterfaces;
using IxdeTro.Init.Constants;
using NativeLibs.Interfaces.CommonObject.UnsafeStructVersion.UnsafeCommonStructure;

namespace IxdeTro.Helper.Static
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Ожидание>")]
    internal static class CertHelper
    {               
        /// <summary>
        /// The hash OID chosen by CryptParamSelector, after it is initialized from certInfo,
        /// decides the type. The two listed OIDs map to the 2012 types, and any other value, null
        /// included, falls back to Gost2001_Gost89.
        /// </summary>
        public static CertType GetCertType(CERT_INFO certInfo)
        {            
            var cryptParamSelector = new CryptParamSelector();
            cryptParamSelector.InitializeCryptParams(certInfo);

            return cryptParamSelector.OidHashAlgorithm switch
            {
                "1.2.643.7.1.1.2.2" => CertType.Gost2012_256,
                "1.2.643.7.1.1.2.3" => CertType.Gost2012_512,
                _ => CertType.Gost2001_Gost89
            };
        }
     
        public static CertType GetCertTypeFromPtr(IntPtr certContextPtr)
        {
            // certContextPtr must point to a CERT_CONTEXT. Its copy's pCertInfo is followed to
            // copy the CERT_INFO that GetCertType classifies.
            CERT_CONTEXT certContext = CreateCertContextFromPtr(certContextPtr);
            CERT_INFO certInfo = CreateCertInfoFromPtr(certContext.pCertInfo);

            return GetCertType(certInfo);
        }

        public static byte[] GetArrayFromCert(IntPtr certPtr)
        {
            // Exactly cbCertEncoded bytes are copied from pbCertEncoded, so the result is a
            // managed copy of the encoded certificate.
            var certContext = (CERT_CONTEXT)Marshal.PtrToStructure(certPtr, typeof(CERT_CONTEXT));
            byte[] asBytes = new byte[certContext.cbCertEncoded];

            Marshal.Copy(certContext.pbCertEncoded, asBytes, 0, (int)certContext.cbCertEncoded);

            return asBytes;
        }

        public static CERT_CONTEXT CreateCertContextFromPtr(IntPtr certPtr)
        {           
            return (CERT_CONTEXT)Marshal.PtrToStructure(certPtr, typeof(CERT_CONTEXT));
        }

        public static CERT_INFO CreateCertInfoFromPtr(IntPtr certInfoptr)
        {            
            return (CERT_INFO)Marshal.PtrToStructure(certInfoptr, typeof(CERT_INFO));
        }

        public static ICertInfo CreateCertInfoFromX509CertInfo(X509Certificate2Tx x509Cert2Info)
        {
            // PublicKeyOid comes from the native CERT_INFO behind the certificate handle. The
            // other fields come from the managed properties.
            var outCertInfo = new Model.CertInfo.CertInfo
            {
                Thumb = x509Cert2Info.Thumbprint,
                NotBefore = x509Cert2Info.NotBefore,
                NotAfter = x509Cert2Info.NotAfter,
                SerialNumber = x509Cert2Info.SerialNumber,
                PublicKeyOid = x509Cert2Info.GetCertInfo().SubjectPublicKeyInfo.Algorithm.pszObjId
            };

            // Name fields are added to this new object, so Inn and IsFL63Cert depend only on this
            // certificate's subject.
            ParseX509CertByX509CertParser(x509Cert2Info, outCertInfo);

            return outCertInfo;
        }

        public static string GetEkuInfo(X509Certificate2 x509Cert2Info)
        {
            var outInfo = new StringBuilder();

            var x509ExtensionEnumerator = x509Cert2Info.Extensions.GetEnumerator();
            while (x509ExtensionEnumerator.MoveNext())
            {
                var extension = x509ExtensionEnumerator.Current;

                if (extension.Oid.Value == "2.5.29.37")
                {
                    var oidEnumerator = ((X509EnhancedKeyUsageExtension)extension).EnhancedKeyUsages.GetEnumerator();

                    while (oidEnumerator.MoveNext())
                    {
                        var oidInfo = oidEnumerator.Current;

                        outInfo.Append(oidInfo.Value + "; ");
                    }
                }
            }

            return outInfo.ToString();
        }

        public static string GetAuthorityKeyIdentifier(X509Certificate2 x509Cert2)
        {
            var x509ExtensionEnumerator = x509Cert2.Extensions.GetEnumerator();
            while (x509ExtensionEnumerator.MoveNext())
            {
                var extension = x509ExtensionEnumerator.Current;

                if (extension.Oid.Value == "2.5.29.35")
                {
                    return Hex.ToHexString
                        (
                            AuthorityKeyIdentifier.GetInstance(extension.RawData).GetKeyIdentifier()
                        ).ToLowerInvariant();
                }
            }

            return string.Empty;
        }

        public static void ParseX509CertByX509CertParser(X509Certificate2 x509Cert2Info, ICertInfo outputCertInfo)
        {
            X509CertificateParser x509CertParser = new X509CertificateParser();
            // The raw DER is parsed again so that SubjectDN and IssuerDN can be walked as ASN.1
            // sequences.
            var intCert2Info = x509CertParser.ReadCertificate(x509Cert2Info.RawData);

            GetSubjectInfoFromCert(intCert2Info, outputCertInfo);
            GetIssuerInfoFromCert(intCert2Info, outputCertInfo);
        }

        public static void GetIssuerInfoFromCert(Org.BouncyCastle.X509.X509Certificate sourceCert, ICertInfo outputCertInfo)
        {
            var issuerSeqObject = sourceCert.IssuerDN.ToAsn1Object() as DerSequence;
            if(issuerSeqObject is not null)
            {
                foreach (Asn1Encodable item in issuerSeqObject)
                {
                    var setItem = item.ToAsn1Object() as DerSet;
                    if (setItem is not null)
                    {
                        var seqItem = setItem[0].ToAsn1Object() as DerSequence;
                        if (seqItem is not null)
                        {
                            foreach (Asn1Encodable seqObjval in seqItem)
                            {
                                if(seqObjval.ToAsn1Object() is DerObjectIdentifier id)
                                {
                                    var second = seqItem[1].ToString();

                                    if (id.Id == "2.5.4.3")
                                    {
                                        outputCertInfo.Issuer = second;
                                    }                                
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes one leading "00" when the string is longer than two characters: "00123" becomes
        /// "123", "0000123" becomes "00123", and "00" stays "00".
        /// </summary>
        private static string GetTrimmedInn(string inn)
        {
            string tmpInn = inn;

            if (tmpInn.Length > 2 && tmpInn.Substring(0, 2) == "00")
            {
                tmpInn = tmpInn.Substring(2, tmpInn.Length - 2);
            }

            return tmpInn;
        }

        public static void GetSubjectInfoFromCert(Org.BouncyCastle.X509.X509Certificate sourceCert, ICertInfo outputCertInfo)
        {
            // Uses the same walk as the issuer parser and maps each recognised OID onto one
            // ICertInfo property. Unknown OIDs are ignored, and a repeated OID overwrites the
            // earlier value.
            var subjectSeqObject = sourceCert.SubjectDN.ToAsn1Object() as DerSequence;
            if (subjectSeqObject is not null)
            {
                foreach (Asn1Encodable item in subjectSeqObject)
                {
                    var setItem = item.ToAsn1Object() as DerSet;
                    if (setItem is not null)
                    {
                        var seqItem = setItem[0].ToAsn1Object() as DerSequence;
                        if (seqItem is not null)
                        {
                            foreach (Asn1Encodable seqObjval in seqItem)
                            {
                                if (seqObjval.ToAsn1Object() is DerObjectIdentifier id)
                                {
                                    var second = seqItem[1].ToString();

                                    switch (id.Id)
                                    {
                                        case "2.5.4.3": outputCertInfo.Cn = second; break;
                                        case "2.5.4.10": outputCertInfo.O = second; break;
                                        // The trimmed value goes to Inn only while Inn is still
                                        // empty; otherwise it goes to InnFl.
                                        case "1.2.643.3.131.1.1":
                                            {
                                                var tmpInn = GetTrimmedInn(second);

                                                if (!string.IsNullOrEmpty(outputCertInfo.Inn))
                                                {
                                                    outputCertInfo.InnFl = tmpInn;
                                                }
                                                else
                                                {
                                                    outputCertInfo.Inn = tmpInn;
                                                }

                                                break;
                                            }
                                        // This OID always takes Inn and pushes any earlier Inn
                                        // into InnFl, so RDN order does not matter. With
                                        // 1.2.643.3.131.1.1 = "00123" and this OID = "456", either
                                        // order ends with Inn "456" and InnFl "123".
                                        case "1.2.643.100.4":
                                            {
                                                if (!string.IsNullOrEmpty(outputCertInfo.Inn))
                                                {
                                                    outputCertInfo.InnFl = outputCertInfo.Inn;
                                                }

                                                outputCertInfo.Inn = GetTrimmedInn(second);
                                                break;
                                            }
                                        case "2.5.4.12": outputCertInfo.Title = second; break;
                                        case "1.2.643.100.3": outputCertInfo.Snils = second; break;
                                        case "2.5.4.4": outputCertInfo.SurName = second; break;
                                        case "2.5.4.42": outputCertInfo.GivenName = second; break;
                                        case "2.5.4.6": outputCertInfo.Country = second; break;
                                        case "2.5.4.8": outputCertInfo.State = second; break;
                                        case "2.5.4.7": outputCertInfo.Locality = second; break;
                                        case "2.5.4.9": outputCertInfo.Street = second; break;
                                        case "2.5.4.11": outputCertInfo.Ou = second; break;
                                        case "1.2.643.100.1": outputCertInfo.Ogrn = second; break;
                                        case "1.2.840.113549.1.9.1": outputCertInfo.Email = second; break;

                                        default: break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // This is set after the walk, so it reflects whatever Snils the object finally holds.
            outputCertInfo.IsFL63Cert = !string.IsNullOrEmpty(outputCertInfo.Snils);
        }

        public static X509Certificate2 GetRoot(X509Certificate2 leafCert)
        {
            // A certificate whose Subject string equals its Issuer string is returned as its own
            // root.
            if (leafCert.Subject == leafCert.Issuer)
            {
                return leafCert;
            }

            // Revocation is not checked and the Build result is ignored, so a chain that fails
            // validation still gives its last element. A chain holding only the leaf returns null.
            var chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chain.Build(leafCert);

            X509Certificate2 root = null;
            if (chain.ChainElements.Count > 1)
            {
                root = chain.ChainElements[chain.ChainElements.Count - 1].Certificate;
            }

            // release resources to prevent GC handle leaks            
            chain.Reset();

            return root;
        }

        public static string NormalizeSerialNumber(CERT_INFO certInfo)
        {
            // BitConverter formats the serial bytes 01 02 03 as "01-02-03", and the string
            // overload turns that into "030201".
            var byteArr = new byte[certInfo.SerialNumber.cbData];
            Marshal.Copy(certInfo.SerialNumber.pbData, byteArr, 0, certInfo.SerialNumber.cbData);

            return NormalizeSerialNumber(BitConverter.ToString(byteArr));
        }

        public static string NormalizeThumb(string thumbForNormilize)
        {
            if (string.IsNullOrEmpty(thumbForNormilize))
            {
                return thumbForNormilize;
            }

            // Every '-' is removed and case is kept, so "AB-CD" becomes "ABCD". Null or empty
            // input is returned unchanged.
            var wordsArr = thumbForNormilize.Split(new char[] { '-' }, StringSplitOptions.None);

            var sb = new StringBuilder();
            foreach (var word in wordsArr)
            {
                sb.Append(word);
            }

            return sb.ToString();
        }

        public static string NormalizeSerialNumber(string serialNumberForNormalize)
        {
            if (string.IsNullOrEmpty(serialNumberForNormalize))
            {
                return serialNumberForNormalize;
            }

            // Reversing each piece and then the whole string reverses the order of the pieces.
            // "0A-1B-2C" gives "A0B1C2", which reversed is "2C1B0A". Input without dashes comes
            // back unchanged.
            var wordsArr = serialNumberForNormalize.Split(new char[] { '-' }, StringSplitOptions.None);

            var sb = new StringBuilder();
            foreach (var word in wordsArr)
            {
                sb.Append(RevertString(word));
            }

            return RevertString(sb.ToString());
        }

        public static string RevertString(string str)
        {
            var sb = new StringBuilder(str.Length);

            var len = str.Length;
            // Post-decrement walks from the last index down to 0, so an empty string yields an
            // empty string.
            while (len-- != 0)
            {
                sb.Append(str[len]);
            }

            return sb.ToString();
        }

        public static T ByteArrayToStructure<T>(byte[] bytes) where T : struct
        {
            T stuff;
            // Pinning keeps the array from moving while PtrToStructure reads its address, and
            // finally frees the pin even if the read throws. The array must hold at least
            // Marshal.SizeOf(T) bytes; its length is not checked.
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                stuff = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
            return stuff;
        }

        public static bool CheckThatCertsContains(X509Store sertStore, ICertificateData certData)
        {
            return CheckThatCertsContains(sertStore, new List<ICertificateData>() { certData });
        }

        public static bool CheckThatCertsContains(X509Store sertStore, List<ICertificateData> certData)
        {
            if (sertStore is null)
            {
                return false;
            }

            // Counts store certificates whose encoded public key equals that of any entry, and
            // succeeds only when the count equals certData.Count. If two requested certificates
            // are both in the store, the count is 2 and the result is true. A null store gives
            // false, and an empty list gives true.
            int countOfOriginal = 0;
            var x509Enum = sertStore.Certificates.GetEnumerator();
            while (x509Enum.MoveNext())
            {
                var certInStore = x509Enum.Current;

                bool isCertFoundInCotract = certData.Any(q => q.Certificate.PublicKey.EncodedKeyValue.RawData.SequenceEqual(certInStore.PublicKey.EncodedKeyValue.RawData));
                if (isCertFoundInCotract)
                {
                    countOfOriginal++;
                }
            }

            return countOfOriginal == certData.Count;
        }

        public static void MarshalUnmanagedArray2Struct<T>(IntPtr unmanagedArray, int length, out T[] mangagedArray)
        {
            var size = Marshal.SizeOf(typeof(T));
            mangagedArray = new T[length];

            for (int i = 0; i < length; i++)
            {
                // Elements are read at a stride of Marshal.SizeOf(T): with a 16-byte T, element 2
                // starts 32 bytes after unmanagedArray. length must not exceed the native element
                // count.
                IntPtr ins = new IntPtr(unmanagedArray.ToInt64() + i * size);
                mangagedArray[i] = Marshal.PtrToStructure<T>(ins);
            }
        }       
    }
}
