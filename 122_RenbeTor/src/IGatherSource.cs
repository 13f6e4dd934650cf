/*
 * Receives a section's value matrix, flagged as current or not.
 */
namespace RenbeTor
{
    public interface IGatherSource
    {
        void PutValues(int section, RawMatrix<double> matrix, bool current);
    }
}
