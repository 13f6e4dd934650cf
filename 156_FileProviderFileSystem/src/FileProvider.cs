/*
 * Keeps content streams as files in one configured storage folder, each named by a Guid plus
 * ".tx". Every path is built by GetFileToOperate, which validates the configured folder and
 * creates it if absent. Store saves a copy of the input under a fresh Guid and returns it as the
 * key for Get, CheckThatExist and Delete.
 */
using System;
using System.IO;
using System.Threading.Tasks;


namespace FileProvider.FileSystem
{
    public class FileProvider : Interfaces.IFileProvider
    {
        private readonly Config.Interfaces.IWebAppConfig _webAppConfig;

        public FileProvider(Config.Interfaces.IWebAppConfig webAppConfig)
        {
            _webAppConfig = webAppConfig;
        }

        public Stream Get(Guid contentId)
        {
            if (!File.Exists(GetFileToOperate(contentId)))
                throw new ArgumentException($@"По переданному идентификатору не найдено файл в провайдере [{contentId}]");

            // The caller owns the returned stream and must dispose it; ReadWrite sharing lets
            // other handles open the same file meanwhile.
            return new FileStream(GetFileToOperate(contentId), FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
        }

        public bool CheckThatExist(Guid contentId)
        {
            return File.Exists(GetFileToOperate(contentId));
        }

        public async Task<Guid> Store(Stream docStream)
        {
            var resGuid = Guid.NewGuid();
            var destinationFilePath = GetFileToOperate(resGuid);

            // A Guid just generated gives a new file, so OpenOrCreate creates rather than
            // overwrites here.
            await using var resStream = new FileStream(destinationFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            
            // Rewinding first aims to copy the whole input, not only what follows its current
            // position.
            Helper.Static.Common.Stream.StreamExt.SeekToBeginIfCan(docStream);
            
            await docStream.CopyToAsync(resStream);
            
            Helper.Static.Common.Stream.StreamExt.SeekToBeginIfCan(docStream);

            return resGuid;
        }

        public bool Delete(Guid id)
        {
            var path = GetFileToOperate(id);
            // A missing file still yields true, so deleting the same id twice succeeds.
            if (!File.Exists(path))
                return true;

            File.Delete(path);
            return true;
        }

        private string GetFileToOperate(Guid id)
        {
            CheckDirectoryExist();
            return Path.Combine(CheckDirectoryExist(), $"{id}.tx");
        }

        private string CheckDirectoryExist()
        {
            // Null or empty setting makes every public method throw ArgumentException.
            if (string.IsNullOrEmpty(_webAppConfig.FoldersSettings.PathToStorageFolder))
                throw new ArgumentException(@"Не задана директория для работы хранилища [PathToStorageFolder]");

            if (!Directory.Exists(_webAppConfig.FoldersSettings.PathToStorageFolder))
                Directory.CreateDirectory(_webAppConfig.FoldersSettings.PathToStorageFolder);

            return _webAppConfig.FoldersSettings.PathToStorageFolder;
        }
    }
}
