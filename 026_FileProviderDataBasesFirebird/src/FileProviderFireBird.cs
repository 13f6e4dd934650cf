/*
 * Stores, reads and checks document content in a database through an injected IDbOperation, keyed
 * by the content info's InternalDocId turned into a string. Store reads the whole stream into a
 * byte array before handing it to the content storage operator, and Get wraps the returned bytes
 * in a new MemoryStream. Each operation logs any exception and rethrows it with a bare throw, so
 * callers get the original exception and stack trace.
 */
using System;
using System.IO;
using DbAbstr.Firebird.DbDecl;
using DbAbstr.Interfaces;
using DbAbstr.Interfaces.Exception;
using FileProvider.Interfaces;
using FileProvider.Interfaces.Enum;
using Helper.Static;
using Logger.Interfaces;
using Common.Interfaces.Support;

namespace FileProvider.DataBases.Firebird
{
    public class FileProviderFireBird : IFileProviderInternal
    {
        private readonly ILogger<FileProviderFireBird> _logger;
        private readonly IDbOperation _dbOperation;

        public FileProviderFireBird(ILogger<FileProviderFireBird> logger, IDbOperation dbOperation)
        {
            _logger = logger;
            _dbOperation = dbOperation;
        }

        public string Name
        {
            get { return "Firebird"; }
        }

        public PriorityType PriorityType
        {
            get { return PriorityType.Bases; }
        }

        public void Store(IContentInfo contentInfo, Stream stream)
        {
            try
            {
                // The key is InternalDocId.ToString(), the same form Get and CheckThatExist pass,
                // so changing it here alone would make stored rows unreachable by them.
                _dbOperation.GetContentStorageOperator.AddNewContent(new Documents
                {
                    Content = StreamSupport.ConvertStreamToByte(stream),
                    Uuid = contentInfo.InternalDocId.ToString()
                });
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при попытке сохранить документ в базу данных!");
                throw;
            }
        }

        public Stream Get(IContentInfo contentInfo)
        {
            try
            {
                var doc = _dbOperation.GetContentStorageOperator.GetContentFromStore(contentInfo.InternalDocId.ToString());
                // A MemoryStream built over a byte array starts at position zero, so the caller
                // can read it at once.
                return new MemoryStream(doc.Content);
            }
            catch (EntryNotFoundException e)
            {
                // A missing entry gets its own log message and is still rethrown, so Get never
                // returns null for an absent document.
                _logger.LogError(e, "Ошибка при нахождении документа");
                throw;
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при попытке получить из базы по id [{contentInfo.InternalDocId}]!");
                throw;
            }
        }

        public bool CheckThatExist(IContentInfo contentInfo)
        {
            try
            {
                // A failing query is not turned into false; it reaches the catch below and is
                // rethrown.
                return _dbOperation.GetContentStorageOperator.CheckContentExist(contentInfo.InternalDocId.ToString());
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при попытке получить информацию о документе с id [{contentInfo.InternalDocId}]");
                throw;
            }
        }
    }
}
