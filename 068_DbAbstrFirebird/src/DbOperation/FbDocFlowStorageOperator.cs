/*
 * Reads and updates document-flow transaction rows through the shared ReferenDbContext. Every
 * public method runs inside ErrorWrapper, which rethrows EntryNotFoundException unlogged and logs
 * any other exception before rethrowing it. Lookups return a list, return a single row, or throw
 * when nothing matches. The update methods change a tracked entity and then rely on the context's
 * change tracker to decide whether there is anything to save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DbAbstr.Firebird.DbDecl;
using DbAbstr.Interfaces.Exception;
using DbAbstr.Interfaces.TblDecl;
using DbAbstr.Interfaces.TblOpertator;
using Logger.Interfaces;
using Exception = System.Exception;

namespace DbAbstr.Firebird.DbOperation
{
    public class FbDocFlowStorageOperator : IDocFlowStorageOperator
    {
        private readonly ReferenDbContext _referenDbContext;
        private readonly ILogger<FbDocFlowStorageOperator> _logger;

        public FbDocFlowStorageOperator(ReferenDbContext referenDbContext, ILogger<FbDocFlowStorageOperator> logger)
        {
            _referenDbContext = referenDbContext;
            _logger = logger;
        }


        /// <summary>
        /// Hands the first row with the given msgId to the caller's action, which may edit it in
        /// place. Because the entity is tracked, those edits are detected and saved. If the action
        /// changes nothing, nothing is saved and no error is raised.
        /// </summary>
        public void TryFindAndOperateWith(string msgId, Action<IDocFlowTrans> dftDataAction)
        {
            ErrorWrapper(() =>
            {
                var doc = _referenDbContext.DocFlowTrans.FirstOrDefault(q => q.MsgId == msgId);
                if (doc == null)
                {
                    throw new EntryNotFoundException(
                        "Данные по msgId не найдены [" + msgId + "]");
                }

                dftDataAction(doc);

                if (_referenDbContext.HasUnsavedChanges())
                {
                    _logger.LogTrace("Некоторые данные обновились. Сохраняем их!");
                    _referenDbContext.SaveChanges();
                }
            });
        }

        /// <summary>
        /// Only the DocFlowTrans implementation of IDocFlowTrans can be added; another type fails
        /// the cast and is logged.
        /// </summary>
        public void AddNew(IDocFlowTrans newInfo)
        {
            ErrorWrapper(() =>
            {
                if (newInfo == null)
                {
                    throw new Exception("Переданные данные пусты!");
                }

                _referenDbContext.DocFlowTrans.Add((DocFlowTrans)newInfo);

                if (!_referenDbContext.HasUnsavedChanges())
                {
                    throw new Exception("Нет данных для добавления!");
                }

                _referenDbContext.SaveChanges();
            });

        }

        /// <summary>
        /// Returns every row of the flow whose TransType differs from transTypeExpect. For example,
        /// with transTypeExpect 3, rows of types 1 and 2 come back and rows of type 3 are left out.
        /// The first ToList runs the query in the database, and the interface cast happens
        /// afterwards in memory, because LINQ to Entities does not translate casts to interface
        /// types.
        /// </summary>
        public IList<IDocFlowTrans> GetByParam(string docFlowId, int transTypeExpect)
        {
            return ErrorWrapper(() => _referenDbContext.DocFlowTrans
                .Where(q => q.DocFlowId == docFlowId && q.TransType != transTypeExpect)
                .ToList()
                .Cast<IDocFlowTrans>()
                .ToList());
        }

        /// <summary>
        /// Returns an empty list, not an exception, when the flow has no rows.
        /// </summary>
        public IList<IDocFlowTrans> GetByParam(string docFlowId)
        {
            return ErrorWrapper(() => _referenDbContext.DocFlowTrans
                .Where(q => q.DocFlowId == docFlowId)
                .ToList()
                .Cast<IDocFlowTrans>()
                .ToList());
        }

        /// <summary>
        /// Unlike the list overloads, a missing match throws EntryNotFoundException; if several
        /// rows match, only the first is returned.
        /// </summary>
        public IDocFlowTrans GetByParam(string docFlowId, int docFlowType, int transType)
        {
            return ErrorWrapper(() =>
            {
                var dt = _referenDbContext
                    .DocFlowTrans
                    .FirstOrDefault(q => q.DocFlowId == docFlowId && q.DocFlowType == docFlowType && q.TransType == transType);

                if (dt == null)
                {
                    throw new EntryNotFoundException(
                        $"Данные с параметрами docFlowId[{docFlowId}] && docFlowType[{docFlowType}] && transType[{transType}]");
                }

                return dt;
            });
        }


        /// <summary>
        /// Looks the row up by its key cid and sets its status. When the tracker reports no change,
        /// as when the stored status already equals newstatusInCode, the method throws instead of
        /// saving.
        /// </summary>
        public void UpdateTransStatus(int cid, int newstatusInCode)
        {
            ErrorWrapper(() =>
            {
                var dt = _referenDbContext.DocFlowTrans.FirstOrDefault(q => q.Cid == cid);
                if (dt == null)
                {
                    throw new EntryNotFoundException($"Не найдено данных с id [{cid}]");
                }

                dt.TransStatus = newstatusInCode;

                if (!_referenDbContext.HasUnsavedChanges())
                {
                    throw new Exception("Не найдено ожидаемых данных для обновления!");
                }

                _referenDbContext.SaveChanges();
            });
        }


        /// <summary>
        /// Reuses the three-key GetByParam, so a missing row surfaces as EntryNotFoundException;
        /// the no-change rule is the same as in the cid overload.
        /// </summary>
        public void UpdateTransStatus(string docFlowId, int docFlowType, int transType, int newstatusInCode)
        {
            ErrorWrapper(() =>
            {
                var dt = GetByParam(docFlowId, docFlowType, transType);

                dt.TransStatus = newstatusInCode;


                if (!_referenDbContext.HasUnsavedChanges())
                {
                    throw new Exception("Не найдено ожидаемых данных для обновления!");
                }

                _referenDbContext.SaveChanges();
            });
        }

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
