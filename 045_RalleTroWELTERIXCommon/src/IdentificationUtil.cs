/*
 * Derives text identifiers prefixed with "I", either by hashing data with SHA-256 or directly from
 * a GUID.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace RalleTro.WELTERIX.Common
{
    public static class IdentificationUtil
    {
        private const string Prefix = "I";

        private static readonly Encoding encoding = Encoding.UTF8;

        public static string DataToIdentifier(string data)
        {
            byte[] hash;
            using (SHA256 sha = SHA256.Create())
            {
                hash = sha.ComputeHash(encoding.GetBytes(data));
            }
            // The result is "I", then the 64 uppercase hex digits of the hash, then the data
            // length in hex, with hyphens removed. A 36-character input adds "24", giving 67
            // characters.
            string id = Prefix + (BitConverter.ToString(hash) + data.Length.ToString("X")).Replace("-", "");

            return id;
        }

        public static string CreateUniqueIdentifier()
        {
            return DataToIdentifier(Guid.NewGuid().ToString());
        }

        public static string CreateIdentifierByGuid(Guid guid)
        {
            // This path does no hashing, so the result is "I" plus 32 lowercase hex digits.
            return "I" + guid.ToString().Replace("-", "");
        }
    }
}
