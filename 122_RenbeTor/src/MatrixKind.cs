/*
 * Distinguishes scalar, vector and matrix shaped values.
 */
namespace RenbeTor
{
    public enum MatrixKind
    {
        Scalar,
        Vector,
        Matrix
    }
}
