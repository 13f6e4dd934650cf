/*
 * Wraps a nested PFROperator class whose properties carry no element attributes, so XmlSerializer
 * writes each one under its own C# name, including the lower-case regNumber. The root attribute
 * places the element in no namespace, and because no ElementName is given, the element is named
 * after the class.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DocumentXmlDesc
{
    public class OperatorInfo
    {
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
        [XmlRootAttribute(Namespace = "", IsNullable = false)]
        [DesignerCategoryAttribute("code")]
        [Serializable]
        public class PFROperator
        {

            /// <summary>
            /// Each backing field is returned and assigned unchanged, so the properties add no
            /// validation.
            /// </summary>
            private string regNumberField;

            private string nameShortField;

            private string innField;

            private string kppField;

            public string regNumber
            {
                get { return regNumberField; }
                set { regNumberField = value; }
            }

            public string NameShort
            {
                get { return nameShortField; }
                set { nameShortField = value; }
            }

            public string Inn
            {
                get { return innField; }
                set { innField = value; }
            }

            public string Kpp
            {
                get { return kppField; }
                set { kppField = value; }
            }
        }
    }
}
