/*
 * Finds the database id of a parent transaction from a parent message id. FindAsync first takes an
 * email record whose MId contains the given text, then a TTransInfo transaction tied to that
 * email's Id with no answer yet. Derived classes only fix the generic types and the department
 * they serve, and the finder factory files each one under that department.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler;
using Microsoft.EntityFrameworkCore;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.Container.ContainerHandler
{
    public abstract class BaseParentTransactionFinder<TDocFlow, TTransInfo> : IParentTransactionFinder
        where TDocFlow : DocFlowBase
        where TTransInfo : TransInfoBase<TDocFlow>
    {
        private readonly ITransactionsRepo<TDocFlow, TTransInfo> _transactionRepo;
        private readonly IEmailsRepo _emailsRepo;

        public abstract DepartmentType SupportDepartmentType { get; }

        public BaseParentTransactionFinder(ITransactionsRepo<TDocFlow, TTransInfo> transactionRepo,
            IEmailsRepo emailsRepo)
        {
            _transactionRepo = transactionRepo;
            _emailsRepo = emailsRepo;
        }

        /// <summary>
        /// Returns null when no email matches or no unanswered transaction points at it. Example:
        /// parentMid "abc" becomes the LIKE pattern "%abc%", which matches an MId of
        /// "&lt;abc@host&gt;".
        /// </summary>
        public async Task<long?> FindAsync(string parentMid)
        {
            {
                var email = await _emailsRepo.GetFirstWhereAsync(PredicateBuilder.Create<Emails>(q =>
                    EF.Functions.Like(q.MId, $"%{parentMid}%")));

                if (email == null)
                    return null;
                var parentTrans = await _transactionRepo.GetFirstWhereAsync(r =>
                    r.MessageId == email.Id && r.AnswerId == null);
                if (parentTrans == null)
                    return null;
                return parentTrans.Id;
            }
        }
    }
}
