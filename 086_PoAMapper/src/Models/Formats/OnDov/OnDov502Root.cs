namespace PoA.Mapper.Models.Formats.OnDov
{
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("Файл", Namespace="", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class OnDov502Root {
        /// <summary>
        /// Корневой элемент основной части документа
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Документ")]
        public PoA.Mapper.Models.Formats.OnDov.Types.OnDovDocument MainOnDovelDocumentPart {
            get;
            set;
        }
        
        /// <summary>
        /// Уникальный идентификатор файла
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ИдФайл")]
        public string NameOfFile {
            get;
            set;
        }
        
        /// <summary>
        /// Версия программы, с помощью которой сформирован документ
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ВерсПрог")]
        public string ProgramVersion {
            get;
            set;
        }
        
        /// <summary>
        /// Версия формата файла
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ВерсФорм")]
        public string FormVersion {
            get;
            set;
        }
    }
}
