/*
 * Converts a CmsSigner's signed attributes into the authenticated-attribute fields of the native
 * CMSG_SIGNER_ENCODE_INFO. All arrays, strings and value bytes are allocated in heapBlocks.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using IxdeTro.SignHashHelper;

namespace IxdeTro.Helper
{
    internal partial class SignHelper
    {
        /// <summary>
        /// Описание подписанта с подписываемыми атрибутами signer. Массивы атрибутов и их значений
        /// выделяются в heapBlocks.
        /// </summary>
        private static unsafe CMSG_SIGNER_ENCODE_INFO CreateSignerInfo(CmsSigner signer, HeapBlockRetainer heapBlocks)
        {
            var attributes = signer.SignedAttributes;
            // One CRYPT_ATTRIBUTE slot is reserved per attribute; pAttr walks this array and
            // advances after each attribute is filled.
            var rgAuthAttr = heapBlocks.Alloc(Marshal.SizeOf<CRYPT_ATTRIBUTE>() * attributes.Count);
            var pAttr = (CRYPT_ATTRIBUTE*)rgAuthAttr;
            foreach (CryptographicAttributeObject attribute in attributes)
            {
                // Each attribute gets its own blob array with one entry per value. Each blob
                // points to a copy of that value's raw bytes.
                var rgValue = heapBlocks.Alloc(Marshal.SizeOf<CRYPTOAPI_BLOB>() * attribute.Values.Count);
                var pValue = (CRYPTOAPI_BLOB*)rgValue;
                foreach (AsnEncodedData value in attribute.Values)
                {
                    pValue->cbData = value.RawData.Length;
                    pValue->pbData = heapBlocks.AllocBytes(value.RawData);
                    pValue++;
                }

                // The OID is stored as an ASCII string, as the native structure expects.
                pAttr->pszObjId = heapBlocks.AllocAsciiString(attribute.Oid.Value);
                pAttr->cValue = (uint)attribute.Values.Count;
                pAttr->rgValue = rgValue;
                pAttr++;
            }

            // Only the size and authenticated-attribute fields are set here; every other field
            // keeps its default value.
            return new CMSG_SIGNER_ENCODE_INFO
            {
                cbSize = Marshal.SizeOf<CMSG_SIGNER_ENCODE_INFO>(),
                cAuthAttr = attributes.Count,
                rgAuthAttr = rgAuthAttr
            };
        }
    }
}
