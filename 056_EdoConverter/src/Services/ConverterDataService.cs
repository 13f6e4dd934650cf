/*
 * Reads and updates conversion data through the main database context. GetDataAsync picks a batch
 * of pending rows, with its size taken from the settings. The Get methods fetch a document and its
 * emails and files by identifier. The Set methods write the Converted state back through DbHelper,
 * one row or many in a single save.
 */
using Db.Firebird.Contexts;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;

using EdoConverter.Helpers;
using EdoConverter.Interfaces;
using EdoConverter.Models;

using Microsoft.EntityFrameworkCore;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EdoConverter.Services
{
    public class ConverterDataService : IConverterDataService
    {
        private readonly MainDbContext _context;
        private readonly IConverterSettings _converterSettings;

        public ConverterDataService(MainDbContext context, IConverterSettings converterSettings)
        {
            _context = context;
            _converterSettings = converterSettings;
        }

        /// <summary>
        /// LIKE with wildcards on both sides matches any DocFlowId containing the value. Thus "12"
        /// also matches "A12B". SingleOrDefault returns null on no match and throws if two rows
        /// match.
        /// </summary>
        public async Task<T> GetAsync<T>(string docFlowId) where T : class, IConverted
        {
            return await _context.Set<T>().SingleOrDefaultAsync(PredicateBuilder.Create<T>(q => EF.Functions.Like(q.DocFlowId, string.Format("%{0}%", docFlowId))));
        }

        public async Task<ICollection<T>> GetDataAsync<T>() where T : class, IConverted
        {
            // Takes at most ConvertDataCount rows, 300 by default. No ordering is applied, so
            // which pending rows form a batch is not fixed.
            return await _context.Set<T>().Where(x => x.Converted == ConvertedState.New.Value()).Take(_converterSettings.ConvertDataCount).ToListAsync();
        }

        public async Task<ICollection<Emails>> GetEmailAsync(string docFlowId)
        {
            // Uses the same substring match as GetAsync. Results are sorted by DocType ascending.
            var result = await _context.Set<Emails>()
                .Where(x => EF.Functions.Like(x.DocFlowId, string.Format("%{0}%", docFlowId)))
                .OrderBy(x => x.DocType).ToListAsync();

            return result;
        }

        public async Task<EmailFile> GetEmailFileAsync(string emailId)
        {
            // The query runs synchronously and is wrapped in a completed task. It throws if more
            // than one file has this EmailId.
            return await Task.FromResult(_context.Set<EmailFile>().SingleOrDefault(x => x.EmailId == emailId));
        }

        public async Task SetSuccessConvertedAsync<T>(T item) where T : class, IConverted
        {
            item.Converted = ConvertedState.Success.Value();
            await _context.SaveEntityAsync(item);
        }

        public async Task SetInvalidConvertedAsync<T>(T item) where T : class, IConverted
        {
            item.Converted = ConvertedState.Error.Value();
            await _context.SaveEntityAsync(item);
        }

        /// <summary>
        /// Marks every item as failed and saves them all in one SaveChanges call. An empty
        /// collection still clears the tracker.
        /// </summary>
        public async Task SetInvalidConvertedAsync<T>(ICollection<T> items) where T : class, IConverted
        {
            foreach (var item in items)
            {
                item.Converted = ConvertedState.Error.Value();
            }

            await _context.SaveEntitiesAsync(items);
        }

        public async Task SetConvertedAsync<T>(ConvertedState state, T item) where T : class, IConverted
        {
            item.Converted = state.Value();
            await _context.SaveEntityAsync(item);
        }
    }
}
