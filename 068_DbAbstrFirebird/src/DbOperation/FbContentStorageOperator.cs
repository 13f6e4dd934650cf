/*
 * Stores and reads document content rows through the shared ReferenDbContext. Writes and
 * single-row reads run inside ErrorWrapper, which logs unexpected exceptions and rethrows them. A
 * missing row is reported as EntryNotFoundException without logging. The existence check runs
 * outside the wrapper, so its exceptions reach the caller unlogged.
 */
using System;
using System.Linq;
using DbAbstr.Firebird.DbDecl;
using DbAbstr.Interfaces.Exception;
using DbAbstr.Interfaces.TblDecl;
using DbAbstr.Interfaces.TblOpertator;
using Logger.Interfaces;
using Exception = System.Exception;

namespace DbAbstr.Firebird.DbOperation
{
    public class FbContentStorageOperator : IContentStorageOperator
    {
        private readonly ReferenDbContext _referenDbContext;
        private readonly ILogger<FbContentStorageOperator> _logger;

        public FbContentStorageOperator(ReferenDbContext referenDbContext, ILogger<FbContentStorageOperator> logger)
        {
            _referenDbContext = referenDbContext;
            _logger = logger;
        }

        /// <summary>
        /// Only the Documents implementation of IContentStore can be added; any other type fails
        /// the cast and is logged and rethrown. SaveChanges also writes any other pending changes
        /// held by the shared context.
        /// </summary>
        public void AddNewContent(IContentStore newContentInfo)
        {
            ErrorWrapper(() =>
            {
                if (newContentInfo == null)
                {
                    throw new Exception("Переданные данные пусты!");
                }

                _referenDbContext.Documents.Add((Documents)newContentInfo);

                if (!_referenDbContext.HasUnsavedChanges())
                {
                    throw new Exception("По какой-то причине нет данных для изменения");
                }

                _referenDbContext.SaveChanges();
            });
        }

        /// <summary>
        /// A missing uuid yields EntryNotFoundException rather than null; if several rows match,
        /// the first is returned.
        /// </summary>
        public IContentStore GetContentFromStore(string uuid)
        {
            return ErrorWrapper(() =>
            {
                var document = _referenDbContext.Documents.FirstOrDefault(q => q.Uuid == uuid);
                if (document == null)
                {
                    throw new EntryNotFoundException("Данные с id [" + uuid + "] не найдены!");
                }
                return document;
            });
        }

        /// <summary>
        /// Runs as an existence query in the database, so no entity is loaded or tracked.
        /// </summary>
        public bool CheckContentExist(string uuid)
        {
            return _referenDbContext.Documents.Any(q => q.Uuid == uuid);
        }




        /// <summary>
        /// EntryNotFoundException is caught first so that expected lookups stay out of the error
        /// log; throw; keeps the original stack trace.
        /// </summary>
        private void ErrorWrapper(Action someAction)
        {
            try
            {
                someAction();
            }
            catch (EntryNotFoundException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при работе с базой данных");
                throw;
            }
        }

        private TResType ErrorWrapper<TResType>(Func<TResType> someFunc)
        {
            try
            {
                return someFunc();
            }
            catch (EntryNotFoundException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при работе с базой данных");
                throw;
            }
        }
    }
}
