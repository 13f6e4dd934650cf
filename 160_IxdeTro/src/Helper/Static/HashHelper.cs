/*
 * Hashes a stream with the project's incremental hasher, created from an algorithm name, a token
 * logon and a logger. It also maps numeric GOST algorithm ids to those names.
 */
using NativeLibs.Interfaces;
using System.IO;
using IxdeTro.InternalInterfaces;
using IxdeTro.SignHashHelper.Hash;

namespace IxdeTro.Helper.Static
{
    internal class HashHelper
    {
        public static byte[] HashDataByAlg(Stream dataToHash, string algName, ITxCryptoTokenLogon tokenLogon, ILoggerAdapter logger)
        {
            using (IncrementalHash hasher = IncrementalHash.CreateHash(algName, tokenLogon, logger))
            {
                // Reads 4096-byte blocks from the stream's current position until Read returns 0.
                // Only numRead bytes of each block are hashed, so a short final read adds no stale
                // bytes.
                while (true)
                {
                    byte[] data = new byte[4096];
                    int numRead = dataToHash.Read(data, 0, data.Length);
                    if (numRead == 0)
                    {
                        break;
                    }
                    hasher.AppendData(data, 0, numRead);
                }
                return hasher.GetHashAndReset();
            }
        }

        /// <summary>
        /// Получить алгоритм по его идентификатору.
        /// </summary>
        /// <param name="algGostId">Идентификатор алгоритма.</param>
        /// <returns>Уникальный идентификатор алгоритма.</returns>
        public static string GetAlgByGostId(int algGostId)
        {
            // Any id other than the two listed falls back to "Gost3411".
            return algGostId switch
            {
                32801 => "Gost3411_2012_256",
                32802 => "Gost3411_2012_512",
                _ => "Gost3411",
            };
        }
    }
}
