/*
 * Describes work on an open zip archive: checking entries and copying them into caller-supplied
 * streams, adding entry content, counting entries, writing the whole archive out and unpacking
 * every file with its name. It is disposable both synchronously and asynchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Models;

namespace ZalneTro.Abstractions.Archive
{
    /// <summary>
    ///     Работа с открытым zip-архивом
    /// </summary>
    public interface IArchiveManager : IDisposable, IAsyncDisposable
    {
        bool CheckContentExist(string entryFullName);

        Task GetStream(string entryFullName, Stream resStream);

        void GetStreamSync(string entryFullName, Stream resStream);

        Task GetFirstEntity(Stream resStream);

        void GetFirstEntitySync(Stream resStream);

        Task LoadTo(string entryFullName, Stream entryContent);

        Task SaveArchiveToStream(Stream outStream);

        int GetEntryCount();

        void CloseArchive();

        Task<List<StreamWithName>> GetUnpackFilesAsync();
    }
}
