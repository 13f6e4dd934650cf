/*
 * Converts a native CRYPT_ATTRIBUTE into a CryptographicAttributeObject and adds it to a
 * collection. Each encoded value is copied into a managed array and wrapped as a
 * Pkcs9AttributeObject. For a few known OIDs, that object is replaced by the matching typed Pkcs9
 * class so callers can read decoded properties.
 */
using NativeLibs.Interfaces.CommonObject.UnsafeStructVersion;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using IxdeTro.Extensions;

namespace IxdeTro.Helper.Static
{
    internal static class Pkcs9AttributeObjectHelper
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Ожидание>")]
        public static unsafe void AddCryptAttributeInCollection(CryptographicAttributeObjectCollection collection, CRYPT_ATTRIBUTE_unsafe* pCryptAttribute)
        {
            var oid = new Oid(pCryptAttribute->pszObjId.ToStringAnsi()); //понятый Windows'ом AttributeОid

            var attrValues = new AsnEncodedDataCollection();
            // One entry is added per native value, in native order. With cValue 0 the attribute is
            // still added, with an empty value collection.
            for (int i = 0; i < pCryptAttribute->cValue; i++)
            {
                byte[] value = pCryptAttribute->rgValue[i].ToByteArray();

                var asnEncodedData = CreateBestPkcs9AttributeObjectAvailable(oid, value);
                attrValues.Add(asnEncodedData);
            }

            collection.Add(new CryptographicAttributeObject(oid, attrValues));
        }

        private static Pkcs9AttributeObject CreateBestPkcs9AttributeObjectAvailable(Oid oid, byte[] encodedAttribute)
        {
            // A separate Oid with the same value and friendly name is given to each value object.
            // OIDs not listed below stay plain Pkcs9AttributeObject.
            var res = new Pkcs9AttributeObject(new Oid(oid.Value, oid.FriendlyName), encodedAttribute);
            switch (oid.Value)
            {
                case "1.3.6.1.4.1.311.88.2.1": res = Upgrade<Pkcs9DocumentName>(res); break;
                case "1.3.6.1.4.1.311.88.2.2": res = Upgrade<Pkcs9DocumentDescription>(res); break;
                case "1.2.840.113549.1.9.5": res = Upgrade<Pkcs9SigningTime>(res); break;
                case "1.2.840.113549.1.9.3": res = Upgrade<Pkcs9ContentType>(res); break;
                case "1.2.840.113549.1.9.4": res = Upgrade<Pkcs9MessageDigest>(res); break;
            }

            return res;
        }

        private static T Upgrade<T>(Pkcs9AttributeObject basicAttribute) where T : Pkcs9AttributeObject, new()
        {
            // CopyFrom moves the OID and encoded bytes from the generic object into the typed
            // instance.
            var upgraded = new T();
            upgraded.CopyFrom(basicAttribute);

            return upgraded;
        }
    }
}
