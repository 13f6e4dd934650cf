/*
 * Computes hashes for files, streams, strings and whole directories, with the algorithm chosen by
 * a name passed to HashAlgorithm.Create. The directory hash feeds each file's name and that file's
 * own hash into one running hash, so adding, removing, renaming or editing a file changes the
 * result. The collection hash feeds each string's UTF-8 bytes into one hash in the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Helper.Static.Common.Stream;

namespace Helper.Static.Common.HashOperation;

public static class HashHelper
{
    /// <summary>
    /// Получение хэша с пути используется для определения изменения файлов в папке удобно для плагинов
    /// </summary>
    public static byte[] HashFileFromDirectory(string algorithmName, string pathToDirectory,string serachPattern="*")
    {
        using (var hasher = HashAlgorithm.Create(algorithmName))
        {
            using (var stream = new CryptoStream(System.IO.Stream.Null, hasher, CryptoStreamMode.Write))
            using (var writer = new BinaryWriter(stream))
            {
                var directoryFiles = Directory.GetFiles(pathToDirectory, serachPattern, SearchOption.TopDirectoryOnly);
                // An ordinal sort fixes the feed order regardless of file-system enumeration order
                // or culture, so the same directory always gives the same hash.
                Array.Sort(directoryFiles, (left, right) => String.Compare(left, right, StringComparison.Ordinal));
                foreach (var currentFile in directoryFiles)
                {
                    // BinaryWriter writes the name with a length prefix, which separates it from
                    // the raw hash bytes that follow.
                    writer.Write(Path.GetFileName(currentFile));
                    writer.Write(HashFile(algorithmName,currentFile));
                }
            }

            // Hash is read only after the CryptoStream is disposed, because disposal finishes the
            // final block; reading it inside the inner using would miss that block.
            return hasher?.Hash;
        }
    }

    public static byte[] HashFile(string algorithmName, string pathToFile)
    {
        using (var streamToHash = new FileStream(pathToFile,
                   FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return HashFile(algorithmName, streamToHash);
        }
    }

    public static byte[] HashFile(string algorithmName, System.IO.Stream fileStream)
    {
        using (var hasher = HashAlgorithm.Create(algorithmName))
        {
            // Seekable streams are rewound so earlier reads don't shorten the hashed content;
            // non-seekable ones are hashed from their current position.
            fileStream.SeekToBeginIfCan();
            // Returns null for an unknown algorithm name, whereas HashString throws
            // ArgumentException.
            return hasher?.ComputeHash(fileStream);
        }
    }

    public static byte[] HashString(string algName, string stringToHash)
    {
        using (var hasher = HashAlgorithm.Create(algName))
        {
            if (hasher == null)
                throw new ArgumentException(algName);

            return hasher.ComputeHash(Encoding.UTF8.GetBytes(stringToHash));
        }
    }

    public static byte[] HashStringHashCollection(string algName, ICollection<string> stringsToHash)
    {
        using (var hasher = HashAlgorithm.Create(algName))
        {
            using (var stream = new CryptoStream(System.IO.Stream.Null, hasher, CryptoStreamMode.Write))
            using (var writer = new BinaryWriter(stream))
            {
                foreach (var strEl in stringsToHash)
                {
                    // Bytes are written with no separators or length prefixes, so "ab","c" and
                    // "a","bc" hash identically, while the order of the strings matters.
                    writer.Write(Encoding.UTF8.GetBytes(strEl));
                }
            }

            return hasher?.Hash;
        }
    }
}
