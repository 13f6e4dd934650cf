using System;
using System.Reflection;

namespace Helper.Static
{
    /// <summary>
    /// Перевод кодов перечислений в имена и обратно, чтение атрибутов значений.
    /// </summary>
    public static class EnumSupport
    {
        /// <summary>
        /// Имя значения перечисления по его числовому коду.
        /// </summary>
        public static string GetCodeOfTypeStr<TEnum>(int code) where TEnum : Enum
        {
            return Enum.GetName(typeof(TEnum), code);
        }

        /// <summary>
        /// Числовой код значения перечисления по его имени.
        /// </summary>
        public static int GetCodeOfTypeFromInt<TEnum>(string name) where TEnum : Enum
        {
            return Convert.ToInt32(Enum.Parse(typeof(TEnum), name));
        }

        /// <summary>
        /// Атрибут значения перечисления, null если его нет.
        /// </summary>
        public static TAttribute GetAttributeByType<TAttribute, TEnum>(TEnum value)
            where TAttribute : Attribute where TEnum : Enum
        {
            return GetAttributeByType<TAttribute>(typeof(TEnum), value.ToString());
        }

        /// <summary>
        /// Атрибут значения перечисления по имени значения, null если его нет.
        /// </summary>
        public static TAttribute GetAttributeByType<TAttribute>(Type enumType, string name) where TAttribute : Attribute
        {
            return enumType.GetField(name)?.GetCustomAttribute<TAttribute>();
        }
    }
}
