using System;

namespace RenbeTor
{
    /// <summary>
    /// Калькулятор для вещественных данных
    /// </summary>
    public struct DoubleCalculator : ICalculator<double>
    {
        /// <summary>
        /// Arithmetic treats a null operand as 0 when the other one is set, and two nulls give
        /// null. For example, Add(5, null) = 5, Sub(null, 3) = -3 and Mul(5, null) = 0.
        /// </summary>
        private static readonly double? NullValue = null;

        /// <summary>
        /// Сложить
        /// </summary>
        public double? Add(double? a, double? b)
        {
            if (a != null || b != null)
                return a.GetValueOrDefault() + b.GetValueOrDefault();
            return NullValue;
        }

        /// <summary>
        /// Вычесть
        /// </summary>
        public double? Sub(double? a, double? b)
        {
            if (a != null || b != null)
                return a.GetValueOrDefault() - b.GetValueOrDefault();
            return NullValue;

        }

        /// <summary>
        /// Умножить
        /// </summary>
        public double? Mul(double? a, double? b)
        {
            if (a != null || b != null)
                return a.GetValueOrDefault() * b.GetValueOrDefault();
            return NullValue;
        }

        /// <summary>
        /// Поделить
        /// </summary>
        public double? Div(double? a, double? b)
        {
            // A null operand counts as 0. A result of NaN or infinity from dividing by zero
            // becomes null, so Div(6, null) = null while Div(null, 2) = 0.
            if (a == null && b == null)
                return NullValue;
            double result = a.GetValueOrDefault() / b.GetValueOrDefault();
            if (double.IsNaN(result) || double.IsInfinity(result))
                return NullValue;
            return result;
        }

        /// <summary>
        /// Меньше
        /// </summary>
        public bool LT(double? a, double? b, double fault, bool strong)
        {
            // Two nulls compare as false. With one null and strong unset the result is true. With
            // strong set, null counts as 0.
            if (a == null && b == null)
                return false;
            if (strong || a != null && b != null)
                return Less(a.GetValueOrDefault(), b.GetValueOrDefault(), fault, false);
            // a или b null
            return true;
        }

        /// <summary>
        /// Больше
        /// </summary>
        public bool GT(double? a, double? b, double fault, bool strong)
        {
            if (a == null && b == null)
                return false;
            if (strong || a != null && b != null)
                return Greater(a.GetValueOrDefault(), b.GetValueOrDefault(), fault, false);
            // a или b null
            return true;
        }

        /// <summary>
        /// Меньше или равно
        /// </summary>
        public bool LTE(double? a, double? b, double fault, bool strong)
        {
            // Two nulls are true, and so is one null when strong is unset. Otherwise this is a
            // tolerance comparison where a null counts as 0.
            if (a == null && b == null || !strong && (a == null || b == null))
                return true;
            return Less(a.GetValueOrDefault(), b.GetValueOrDefault(), fault, true);
        }

        /// <summary>
        /// Больше или равно
        /// </summary>
        public bool GTE(double? a, double? b, double fault, bool strong)
        {
            if (a == null && b == null || !strong && (a == null || b == null))
                return true;
            return Greater(a.GetValueOrDefault(), b.GetValueOrDefault(), fault, true);
        }

        /// <summary>
        /// Равно
        /// </summary>
        public bool EQ(double? a, double? b, double fault, bool strong)
        {
            if (a == null && b == null || !strong && (a == null || b == null))
                return true;
            // Values within fault of each other are equal, so EQ(1.0, 1.05, 0.1) is true.
            return Math.Abs(a.GetValueOrDefault() - b.GetValueOrDefault()) <= fault;
        }

        /// <summary>
        /// Не равно
        /// </summary>
        public bool NE(double? a, double? b, double fault, bool strong)
        {
            // Strong is not used here. A null counts as 0, so two nulls and NE(null, 0) are false,
            // as LT and GT are for two nulls, and NE(null, 5) is true when fault < 5.
            if (a == null && b == null)
                return false;
            if (a.GetValueOrDefault() == 0d && b.GetValueOrDefault() == 0d)
                return false;
            return Math.Abs(a.GetValueOrDefault() - b.GetValueOrDefault()) > fault;
        }

        /// <summary>
        /// Полуить модуль
        /// </summary>
        public double? Abs(double? a)
        {
            if (a == null)
                return a;
            return Math.Abs(a.Value);
        }

        /// <summary>
        /// Округлить вниз
        /// </summary>
        public double? Floor(double? a)
        {
            if (a == null)
                return a;
            return Math.Floor(a.Value);
        }

        /// <summary>
        /// Округлить
        /// </summary>
        public double? Round(double? a, int precision, int function)
        {
            if (a == null)
                return a;
            return Utils.Round(a.Value, precision, function);
        }

        /// <summary>
        /// Если первый аргумент равен второму, то возвращает null, иначе первый аргумент.
        /// </summary>
        public double? Nullif(double? a, double? b)
        {
            // Nulls compare as 0 here, so Nullif(0, null) and Nullif(null, 0) both give null.
            return a.GetValueOrDefault() == b.GetValueOrDefault() ? null : a;
        }

        /// <summary>
        /// Если первый аргумент null, то возвращает второй аргумент, иначе первый аргумент.
        /// </summary>
        public double? Isnull(double? a, double? b)
        {
            return a == null ? b : a;
        }

        /// <summary>
        /// A difference within epsilon counts as equality and returns orequal. For example,
        /// Less(1.0, 1.05, 0.1, false) is false.
        /// </summary>
        private static bool Less(double left, double right, double epsilon, bool orequal)
        {
            if (Math.Abs(left - right) <= epsilon)
                return orequal;
            return left < right;
        }

        private static bool Greater(double left, double right, double epsilon, bool orequal)
        {
            if (Math.Abs(left - right) <= epsilon)
                return orequal;
            return left > right;
        }
    }
}
