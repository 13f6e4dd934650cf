/*
 * Container holding an XML-serializable operator record with registration number, short name, INN
 * and KPP.
 */
using System.Xml.Serialization;

namespace EdoHandler.MessageHandler.Preparer.ForRefact.Xml.OperatorInfo
{
    public class OperatorInfo
    {
        /// <summary>
        /// No ElementName is given and the namespace is empty, so the root element takes the class
        /// name PFROperator.
        /// </summary>
        [System.SerializableAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
        [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
        public class PFROperator
        {
            private string regNumberField;

            private string nameShortField;

            private string innField;

            private string kppField;

            /// <summary>
            /// With no XML attributes, each element is named after its property as written:
            /// lowercase "regNumber", but "NameShort", "Inn" and "Kpp" keep their capital letters.
            /// </summary>
            public string regNumber
            {
                get
                {
                    return this.regNumberField;
                }
                set
                {
                    this.regNumberField = value;
                }
            }

            public string NameShort
            {
                get
                {
                    return this.nameShortField;
                }
                set
                {
                    this.nameShortField = value;
                }
            }

            public string Inn
            {
                get
                {
                    return this.innField;
                }
                set
                {
                    this.innField = value;
                }
            }

            public string Kpp
            {
                get
                {
                    return this.kppField;
                }
                set
                {
                    this.kppField = value;
                }
            }
        }
    }
}
