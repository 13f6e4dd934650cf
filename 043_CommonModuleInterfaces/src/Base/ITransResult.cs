/*
 * Contracts for an operation outcome given as message plus error code, and its holder.
 */
namespace CommonModule.Interfaces.Base
{
    public interface ITransResult
    {
        string Message { get; }
        int ErrorCode { get; }
    }

    public interface ITransResultBase
    {
        ITransResult TransResult { get; }
    }
}
