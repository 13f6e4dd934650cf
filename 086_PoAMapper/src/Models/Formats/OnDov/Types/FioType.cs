namespace PoA.Mapper.Models.Formats.OnDov.Types
{
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FioType {
        
        /// <summary>
        /// Фамилия
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("Фамилия")]
        public string LastName {
            get;
            set;
        }
        
        /// <summary>
        /// Имя
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("Имя")]
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Отчество
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("Отчество")]
        public string Patronymic {
            get;
            set;
        }
        
        /// <inheritdoc/>
        public override string ToString() =>
            $"{LastName} {Name} {Patronymic}";
    }
}
