/*
 * Computes SHA-256 hashes of files, directories, streams, strings, string collections and objects,
 * returning each as a string. Every method passes the algorithm name to the shared static hash
 * helper and converts the returned byte array with ConvertByteArrayToString. No state is kept, so
 * calls may come in any order.
 */
using HashService.Abstraction;
using Helper.Static.Common;
using Helper.Static.Common.Serialization;
using System.Collections.Generic;
using System.IO;

namespace HashService.Sha256
{
    public class HashSha256Service : IHashService
    {
        /// <summary>
        /// Every method passes this name to the helper, so changing it changes every result.
        /// </summary>
        public string HashAlgName { get { return "sha256"; } }
        /// <summary>
        /// The "*" search pattern is passed so the helper matches every file name in the directory.
        /// </summary>
        public string HashFileFromDirectory(string pathToDir) { return Helper.Static.Common.HashOperation.HashHelper.HashFileFromDirectory(HashAlgName, pathToDir, "*").ConvertByteArrayToString(); }
        public string HashFile(string pathToFile) { return Helper.Static.Common.HashOperation.HashHelper.HashFile(HashAlgName, pathToFile).ConvertByteArrayToString(); }
        public string HashFile(Stream fileStream) { return Helper.Static.Common.HashOperation.HashHelper.HashFile(HashAlgName, fileStream).ConvertByteArrayToString(); }
        public string HashString(string strToHash) { return Helper.Static.Common.HashOperation.HashHelper.HashString(HashAlgName, strToHash).ConvertByteArrayToString(); }
        /// <summary>
        /// The object is hashed through its JSON text, so objects with equal serialized output hash
        /// equally and any change to the serialization changes the hash.
        /// </summary>
        public string HashObject<T>(T objectToHash) where T : class { return Helper.Static.Common.HashOperation.HashHelper.HashString(HashAlgName, JsonSerializerHelper.JsonSerialize<T>(objectToHash, false)).ConvertByteArrayToString(); }
        public string HashStringCollection(ICollection<string> stringsToHash) { return Helper.Static.Common.HashOperation.HashHelper.HashStringHashCollection(HashAlgName, stringsToHash).ConvertByteArrayToString(); }
    }
}
