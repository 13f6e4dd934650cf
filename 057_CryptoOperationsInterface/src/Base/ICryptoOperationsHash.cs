using System;
using System.IO;
using CryptoOperations.Interface.Enum;
using CryptoOperations.Interface.Sup;

namespace CryptoOperations.Interface.Base
{
    /// <summary>
    /// Block hashing keeps state under a Guid. InittHashByBlock returns the Guid, HashBlockData
    /// appends one stream per call, and GetHashAboutBlock reads the result. Because a hash depends
    /// on input order, the order of HashBlockData calls changes the result. The releaseBlockHash
    /// overload and ReleaseBlockHashObject end use of that Guid. CertType picks the GOST algorithm
    /// set. CalcHash hashes a whole stream in a single call.
    /// </summary>
    public interface ICryptoOperationsHash
    {
        /// <summary>
        ///Методы для вычисления хэша по блокам информации (например - отдельным файлам обобщенного контента)
        /// </summary>
        /// <returns></returns>
        Guid InittHashByBlock();

        /// <summary>
        ///Методы для вычисления хэша по блокам информации (например - отдельным файлам обобщенного контента)
        /// </summary>
        /// <returns></returns>
        Guid InittHashByBlock(CertType dwType);

       /// <summary>
        /// Методы для вычисления хэша по блокам информации (например - отдельным файлам обобщенного контента)
       /// </summary>
       /// <param name="idBlockHash"></param>
        bool HashBlockData(Guid idBlockHash, Stream dataToAppendInHash);

        /// <summary>
        /// Методы для вычисления хэша по блокам информации (например - отдельным файлам обобщенного контента)
        /// </summary>
        /// <param name="idBlockHash"></param>
        /// <returns></returns>
        byte[] GetHashAboutBlock(Guid idBlockHash);

        /// <summary>
        /// Методы для вычисления хэша по блокам информации (например - отдельным файлам обобщенного контента)
        /// </summary>
        /// <param name="idBlockHash"></param>
        /// <returns></returns>
        byte[] GetHashAboutBlock(Guid idBlockHash, bool releaseBlockHash);

        /// <summary>
        /// Методы для вычисления хэша по блокам информации (например - отдельным файлам обобщенного контента)
        /// </summary>
        /// <returns></returns>
        bool ReleaseBlockHashObject(Guid idBlockHash);

        /// <summary>
        /// Вычисление хэш по потоку
        /// </summary>
        /// <param name="contentToHash"></param>
        byte[] CalcHash(Stream contentToHash);

        /// <summary>
        /// Вычисление хэш по потоку
        /// </summary>
        /// <param name="contentToHash"></param>
        /// <param name="dwType"></param>
        /// <returns></returns>
        byte[] CalcHash(Stream contentToHash, CertType dwType);

        /// <summary>
        /// Вычисление хэш по потоку
        /// </summary>
        /// <param name="contentToHash"></param>
        byte[] CalcHash(Stream contentToHash, ICertFindParam certInf);

        /// <summary>
        /// Вычисление хэш по потоку
        /// </summary>
        /// <param name="contentToHash"></param>
        byte[] CalcHash(Stream contentToHash, ICertFindParam certInf, IAdditCryptoParam additCryptoParam);
    }
}
