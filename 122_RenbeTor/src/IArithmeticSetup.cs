/*
 * Supplies an integer precision and a double fault value for arithmetic.
 */
namespace RenbeTor
{
    public interface IArithmeticSetup
    {
        int Precision { get; }

        double Fault { get; }
    }
}
