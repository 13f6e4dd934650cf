/*
 * Opens the SQLite cache database named by the configured directory and file name, and exposes
 * three repositories that share one context. InitDataBase must run before any repository property
 * is read, or the getters throw DataBaseIsNotInitException. Each getter also checks that the
 * database file is still on disk. If the file has been removed, the getter rebuilds the file, the
 * context and all three repositories before returning.
 */
using System.IO;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Config.Interfaces.PartSett;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Exc;
using OnlineMkProxy.Db.Abstr.Entries;
using OnlineMkProxy.Db.Abstr.Interfaces;
using OnlineMkProxy.Db.SqlLite.DbContexts;
using OnlineMkProxy.Db.SqlLite.Support;
using Microsoft.Extensions.Logging;
using OnlineMkProxy.Db.SqlLite.Repo.Stat;

namespace OnlineMkProxy.Db.SqlLite.Repo
{
    public class LocalDbOperation : ILocalDbOperation
    {
        private readonly ILogger<LocalDbOperation> _logger;
        private readonly IDbSettings _dbSettings;
        /// <summary>
        /// Set only at the end of InitDataBase, so a failed initialization leaves the repositories
        /// unreachable.
        /// </summary>
        private bool _isDbInit;
        /// <summary>
        /// Full path of the database file, checked on every repository access to detect deletion.
        /// </summary>
        private string _pathToFile;
        private IOnMkResultCacheRepo _onlineMkResultCacheOperation;
        private IVersionHistoryRepo _versionHistoryOperation;
        private IOnlineMkAuthRepo _onlineMkAuthOperation;

        public IOnMkResultCacheRepo OnlineMkResultCacheOperation
        {
            get
            {
                CheckInit();
                return _onlineMkResultCacheOperation;
            }
        }
        public IVersionHistoryRepo VersionHistoryOperation
        {
            get
            {
                CheckInit();
                return _versionHistoryOperation;
            }
        }
        public IOnlineMkAuthRepo OnlineMkAuthOperation
        {
            get
            {
                CheckInit();
                return _onlineMkAuthOperation;
            }
        }
        
        public LocalDbOperation(IOnlineMkProxyCommonConfig onlineMkProxyCommonConfig, ILogger<LocalDbOperation> logger)
        {
            _logger = logger;
            _dbSettings = onlineMkProxyCommonConfig.CacheConfig.DbSettings;
        }

        public void InitDataBase()
        {
            // Вычисляем полный путь к файлу
            _pathToFile = Path.Combine(_dbSettings.PathToDirOfDb, _dbSettings.NameOfDb);

            var dbContext = DbInitializerSupport
                .EnsureSqLiteCreated<LocalCacheDbContext, OnlineMkResultCache, LocalDbOperation>(_logger, _dbSettings.PathToDirOfDb, _dbSettings.NameOfDb);

            // All three repositories receive the same context instance, so changes saved through
            // one are visible through the others.
            _onlineMkResultCacheOperation = new OnMkResultCacheRepo(dbContext);
            _versionHistoryOperation = new VersionHistoryRepo(dbContext);
            _onlineMkAuthOperation = new OnlineMkAuthRepo(dbContext);
            _isDbInit = true;
        }
        private void CheckInit()
        {
            if(!_isDbInit) throw new DataBaseIsNotInitException();
            // Repositories handed out before a rebuild keep the previous context; only later
            // property reads return the new ones.
            if (!File.Exists(_pathToFile))
            {
                _logger.LogError("Файл базы данных кеша был удален. Создаем его заново!");
                InitDataBase();
            }
        }

    }
}
