/*
 * Contract that reduces a directory, a file path, a stream, a string, an object or a string
 * collection to one string hash.
 */
using System.Collections.Generic;
using System.IO;

namespace HashService.Abstraction
{
    public interface IHashService
    {
        string HashFileFromDirectory(string pathToDir);
        string HashFile(string pathToFile);
        string HashFile(Stream fileStream);
        string HashString(string strToHash);
        string HashObject<T>(T objectToHash) where T : class;
        string HashStringCollection(ICollection<string> stringsToHash);
    }
}
