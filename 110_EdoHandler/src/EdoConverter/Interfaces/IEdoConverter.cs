using System.Threading;
using System.Threading.Tasks;

namespace EdoConverter.Interfaces
{
    /// <summary>
    /// Moves the doc flows of one department from the old tables into the doc flow and transaction tables.
    /// </summary>
    public interface IEdoConverter
    {
        CancellationToken CancellationToken { get; set; }

        Task<bool> ConvertAsync();

        Task<bool> ConvertAsync(string docFlowId);
    }

    /// <summary>
    /// Converter of the doc flows of one kind.
    /// </summary>
    public interface IEdoConverter<TDocFlow> : IEdoConverter
    {
    }
}
