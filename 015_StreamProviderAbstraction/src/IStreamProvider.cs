/*
 * Contract for disposable providers that store streams and then get or remove them by Guid.
 */
using System;
using System.IO;

namespace StreamProvider.Abstraction
{
    public interface IStreamProvider : IDisposable
    {
        Stream Get(Guid contentId);
        /// <summary>
        /// The returned Guid is the key for later Get and Remove calls.
        /// </summary>
        Guid Add(Stream contentToSave);
        void Remove(Guid contentId);
        Stream RemoveWithReturn(Guid contentId);
        void RemoveWithDispose(Guid contentId);
        bool TryRemove(Guid contentId);
        bool TryRemove(Guid contentId, out Stream stream);
        bool TryRemoveWithDispose(Guid contentId);
    }
}
