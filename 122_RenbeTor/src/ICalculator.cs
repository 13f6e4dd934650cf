/*
 * Arithmetic over nullable value types, where every operation takes and returns T?, so null can
 * flow through a calculation. The comparisons take a double fault tolerance and a strong flag and
 * return a plain bool. Round takes a precision and an integer function selector.
 */
namespace RenbeTor
{
    public interface ICalculator<T> where T : struct
    {
        T? Add(T? a, T? b);
        T? Sub(T? a, T? b);
        T? Mul(T? a, T? b);
        T? Div(T? a, T? b);

        bool LT(T? a, T? b, double fault, bool strong);
        bool GT(T? a, T? b, double fault, bool strong);
        bool LTE(T? a, T? b, double fault, bool strong);
        bool GTE(T? a, T? b, double fault, bool strong);
        bool EQ(T? a, T? b, double fault, bool strong);
        bool NE(T? a, T? b, double fault, bool strong);

        T? Abs(T? a);
        T? Floor(T? a);
        T? Round(T? a, int precision, int function);
        T? Nullif(T? a, T? b);
        T? Isnull(T? a, T? b);
    }
}
