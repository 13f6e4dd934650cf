using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;
using EdoConverter.Models;

namespace EdoConverter.Interfaces
{
    /// <summary>
    /// Reads the old records and their e-mails for conversion and marks what was converted.
    /// </summary>
    public interface IConverterDataService
    {
        Task<T> GetAsync<T>(string docFlowId) where T : class, IConverted;

        Task<ICollection<T>> GetDataAsync<T>() where T : class, IConverted;

        Task<ICollection<Emails>> GetEmailAsync(string docFlowId);

        Task<EmailFile> GetEmailFileAsync(string emailId);

        Task SetSuccessConvertedAsync<T>(T item) where T : class, IConverted;

        Task SetInvalidConvertedAsync<T>(T item) where T : class, IConverted;

        Task SetInvalidConvertedAsync<T>(ICollection<T> items) where T : class, IConverted;

        Task SetConvertedAsync<T>(ConvertedState state, T item) where T : class, IConverted;
    }
}
