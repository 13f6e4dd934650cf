/*
 * Declares GOST hashing in two modes: CalcHash hashes a whole stream at once, and a block session
 * starts with InitHashByBlock, whose Guid is then passed to HashBlockData, GetHash and
 * ReleaseBlockHashObject to feed, read and free that one hash object.
 */
using System;
using System.IO;
using IxdeTro.Interface.Enums;

namespace IxdeTro.Interface
{
    /// <summary>
    /// Хэширование ГОСТ Р 34.11: сразу или по блокам под идентификатором.
    /// </summary>
    public interface IIxdeTroHash
    {
        Guid InitHashByBlock(HashAlgorithm hshAlg);

        bool HashBlockData(Guid idBlockHash, Stream dataToAppendInHash);

        byte[] GetHash(Guid idBlockHash);

        byte[] GetHash(Guid idBlockHash, bool releaseBlockHash);

        byte[] GetHashAboutBlock(Guid idBlockHash, bool releaseBlockHash);

        bool ReleaseBlockHashObject(Guid idBlockHash);

        byte[] CalcHash(Stream contentToHash);

        byte[] CalcHash(Stream contentToHash, HashAlgorithm hshAlg);
    }
}
