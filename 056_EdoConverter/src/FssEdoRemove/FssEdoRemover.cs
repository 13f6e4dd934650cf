/*
 * Purges FSS doc flows of type 8 whose send date is at least a month old, together with their
 * transactions, the emails those transactions point to, and those emails' files. RemoveAsync first
 * selects the doc flows. It then follows the links outward by id and deletes from the innermost
 * records back to the doc flows.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.Extensions.Logging;

namespace EdoConverter.FssEdoRemove
{
    /// <inheritdoc cref="IFssEdoRemover" />
    public class FssEdoRemover : IFssEdoRemover
    {
        private readonly ILogger<FssEdoRemover> _logger;
        private readonly IDocFlowsRepo<FssDocFlow> _docFlowRepo;
        private readonly IEmailsRepo _emailsRepo;
        private readonly IEmailFilesRepo _emailsFilesRepo ;
        private readonly ITransactionsRepo<FssDocFlow, FssTransInfo> _transactionsRepo;

        public FssEdoRemover(
            ILogger<FssEdoRemover> logger,
            IDocFlowsRepo<FssDocFlow> docFlowRepo,
            IEmailsRepo emailsRepo,
            IEmailFilesRepo emailsFilesRepo, 
            ITransactionsRepo<FssDocFlow, FssTransInfo> transactionsRepo)
        {
            _docFlowRepo = docFlowRepo;
            _emailsRepo = emailsRepo;
            _emailsFilesRepo = emailsFilesRepo;
            _logger = logger;
            _transactionsRepo = transactionsRepo;
        }

        public async Task RemoveAsync()
        {
            // DateTime.Today is midnight, so the cutoff is midnight on the same calendar day one
            // month back, and a send date exactly at that moment is still included.
            var docflows = await _docFlowRepo.FindAllByWhereAsync(docflow =>
                docflow.DocFlowType == 8 &&
                docflow.SendDate <= DateTime.Today.AddMonths(-1));
            
            var count = docflows.Count;
            _logger.LogInformation($"Для удаления 8 ЭДО ФСС найдено {count} записей");

            // When no doc flow matches, nothing else is queried or deleted.
            if (count == 0)
            {
                return;
            }

            var docflowIds = docflows.Select(docflow => docflow.Id);
            var transactions = await _transactionsRepo.FindAllByWhereAsync(transaction
                => docflowIds.Contains(transaction.DocFlowId));

            // Transaction MessageId values serve as email ids for both the file lookup and the
            // email lookup.
            var ids = transactions.Select(transInfo => transInfo.MessageId);
            var emailFiles = await _emailsFilesRepo.FindAllByWhereAsync(emailFiles => ids.Contains(emailFiles.EmailId));
            if (emailFiles != null && emailFiles.Any())
            {
                _emailsFilesRepo.DeleteRange(emailFiles);
            }

            var emails = await _emailsRepo.FindAllByWhereAsync(email => ids.Contains(email.Id));
            if (emails != null && emails.Any())
            {
                _emailsRepo.DeleteRange(emails);
            }

            // Email files and emails are removed first, then transactions, and the doc flows last.
            if (transactions != null && transactions.Any())
            {
                _transactionsRepo.DeleteRange(transactions);
            }
            
            _docFlowRepo.DeleteRange(docflows);
        } 
    }
}
