using System.Collections.Generic;

namespace Helper.Static
{
    public static class ValueSupport
    {
        /// <summary>
        /// Значение равно значению по умолчанию своего типа.
        /// </summary>
        public static bool IsDefault<T>(this T value)
        {
            return EqualityComparer<T>.Default.Equals(value, default);
        }
    }
}
