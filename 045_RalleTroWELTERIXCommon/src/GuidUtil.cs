using System;

namespace RalleTro.WELTERIX.Common
{
    public static class GuidUtil
    {
        /// <summary>
        /// Пытается преобразовать строку в гуид, если это возможно
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use Guid.TryParse instead", true)]
        public static Boolean TryParse(String strGuid, out Guid guid)
        {
            // Marked obsolete as an error, so any call to it fails to compile.
            return Guid.TryParse(strGuid, out guid);
        }

        /// <summary>
        /// Проверяет, является ли строка guid'ом
        /// </summary>
        /// <param name="strGuid"></param>
        /// <returns></returns>
        public static Boolean IsGuid(String strGuid)
        {
            Guid g;
            // Null or malformed input gives false, not an exception.
            return Guid.TryParse(strGuid, out g);
        }

        /// <summary>
        /// Создает новый uuid для внутреннего применения
        /// </summary>
        /// <returns></returns>
        public static String GetNewUUID()
        {
            return ToUuid(Guid.NewGuid());
        }

        public static String GetUUID(Guid guid)
        {
            return ToUuid(guid);
        }

        public static bool IsNullOrEmpty(this Guid? guid)
        {
            // True for both null and Guid.Empty.
            return guid == null || guid == Guid.Empty;
        }

        public static string ToUuid(this Guid guid)
        {
            // 32 lowercase hex digits without hyphens.
            return guid.ToString("N").ToLower();
        }
    }
}
