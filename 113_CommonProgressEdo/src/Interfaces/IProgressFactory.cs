/*
 * Contract for turning a progress JSON string into a ProgressInfo object.
 */
namespace Common.ProgressEdo.Interfaces
{
    public interface IProgressFactory
    {
        ProgressInfo CreateProgress(string progress);
    }
}
