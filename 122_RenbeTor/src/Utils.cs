/*
 * Rounds doubles to a number of decimal places, half away from zero when function is 0 and towards
 * zero otherwise.
 */
namespace RenbeTor
{
    using System;

    public sealed class Utils
    {
        public static double Round(double arg, int precision, int function)
        {
            // Below four places, binary noise is first trimmed at five decimals.
            if (precision < 4)
                arg = Math.Round(arg, 5);

            return function == 0 ? SymmetricArithmeticRounding(arg, precision) : RoundTowardsZero(arg, precision);
        }

        private static double SymmetricArithmeticRounding(double num, int place)
        {
            var temp = Math.Pow(10, place);
            var result = num * temp;
            return Math.Sign(result) * Math.Floor(Math.Abs(result) + 0.5) / temp;
        }

        private static double RoundTowardsZero(double num, int place)
        {

            var temp = Math.Pow(10, place);
            var nearest = Math.Round(num * temp);
            // Keeps values already exact at that precision; 1.29 at one place gives 1.2.
            return nearest / temp == num ? nearest / temp : Math.Truncate(num * temp) / temp;
        }
    }
}
