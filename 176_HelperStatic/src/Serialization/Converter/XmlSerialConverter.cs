using System;
using System.Reflection;
using System.Xml.Serialization;

namespace Helper.Static.Serialization.Converter
{
    public static class XmlSerialConverter
    {
        /// <summary>
        /// Строка значения перечисления, как её пишет XmlSerializer: имя из XmlEnum, иначе имя значения.
        /// </summary>
        public static string XmlEnumToString(this Enum value)
        {
            var attribute = value.GetType().GetField(value.ToString())?.GetCustomAttribute<XmlEnumAttribute>();
            return attribute?.Name ?? value.ToString();
        }
    }
}
