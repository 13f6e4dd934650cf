using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PoA.Mapper.Models.Formats.OnDovel
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ФайлДокументСвДоверитНПЮЛЛицоБезДовСвФЛ
    {
        /// <summary>
        /// Идентификационный номер налогоплательщика (ИНН) 
        /// </summary>
        [XmlAttribute()]
        public string ИННФЛ;

        /// <summary>
        /// Страховой номер индивидуального лицевого счета (СНИЛС) 
        /// </summary>
        [XmlAttribute()]
        public string СНИЛС;

        /// <summary>
        /// Код страны в виде альфа-2 
        /// </summary>
        [XmlAttribute()]
        public string Гражданство;

        /// <summary>
        /// Дата рождения 
        /// </summary>
        [XmlAttribute()]
        public string ДатаРожд;

        /// <summary>
        /// Занимаемая должность
        /// </summary>
        [XmlAttribute()]
        public string Должность;
    }
}
