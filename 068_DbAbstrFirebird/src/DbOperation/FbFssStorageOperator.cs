/*
 * Reads, edits and inserts FSS rows, found by Xmid, through the shared ReferenDbContext. Each
 * public method runs inside ErrorWrapper. It passes EntryAllReadyExistException and
 * EntryNotFoundException through unlogged and logs any other exception before rethrowing it.
 */
using System;
using System.Linq;
using DbAbstr.Firebird.DbDecl;
using DbAbstr.Interfaces.Exception;
using DbAbstr.Interfaces.TblDecl;
using DbAbstr.Interfaces.TblOpertator;
using FirebirdSql.Data.FirebirdClient;
using Logger.Interfaces;
using Exception = System.Exception;

namespace DbAbstr.Firebird.DbOperation
{
    public class FbFssStorageOperator : IFssStorageOperator
    {
        private readonly ReferenDbContext _referenDbContext;
        private readonly ILogger<FbFssStorageOperator> _logger;

        public FbFssStorageOperator(ReferenDbContext referenDbContext, ILogger<FbFssStorageOperator> logger)
        {
            _referenDbContext = referenDbContext;
            _logger = logger;
        }

      
        /// <summary>
        /// Passes the first row with the given xmid to the action for in-place edits. The context
        /// saves only if the tracker then reports changes, so an action that changes nothing is not
        /// an error.
        /// </summary>
        public void TryFindAndOperateWith(string xmid, Action<IFssData> fssOldDataAction)
        {
            ErrorWrapper(() =>
            {
                var oldData = _referenDbContext.Fss.FirstOrDefault(q => q.Xmid == xmid);
                if (oldData == null)
                {
                    throw new EntryNotFoundException(
                        "Данные по xmid не найдены [" + xmid + "]");
                }

                fssOldDataAction(oldData);

                if (_referenDbContext.HasUnsavedChanges())
                {
                    _logger.LogTrace("Некоторые данные обновились. Сохраняем их!");
                    _referenDbContext.SaveChanges();
                }
            });
        }

        /// <summary>
        /// Rejects null, then queries for an existing row with the same Xmid and throws
        /// EntryAllReadyExistException if one is found. Only the FssData implementation can be
        /// added.
        /// </summary>
        public void AddNewData(IFssData newDataToAdd)
        {
            ErrorWrapper(() =>
            {
                if (newDataToAdd == null)
                {
                    throw new Exception("Переданы пустые данные");
                }

                if (_referenDbContext.Fss.Any(q => q.Xmid == newDataToAdd.Xmid))
                {
                    throw new EntryAllReadyExistException($"Данные с xmid[{newDataToAdd}] уже есть!");
                }

                _referenDbContext.Fss.Add((FssData)newDataToAdd);

                if (!_referenDbContext.HasUnsavedChanges())
                {
                    throw new Exception("По какой-то причине нет данных для изменения");
                }
                _referenDbContext.SaveChanges();

            });
        }

        
        /// <summary>
        /// The two expected exception types are caught first so that only unexpected failures are
        /// logged; throw; keeps the original stack trace.
        /// </summary>
        private void ErrorWrapper(Action someAction)
        {
            try
            {
                someAction();
            }
            catch (EntryAllReadyExistException)
            {
                throw;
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
