/*
 * Reporting period type whose numeric value is also its XML text: 1 annual, 2 biannual, 4
 * quarterly, 12 monthly, 36 decadely, 56 weekly. XML reads and writes these digit strings, not the
 * member names.
 */
using System;
using System.Xml.Serialization;

namespace RenbeTor
{
    [Serializable]
    public enum TemplatePeriodType
    {
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Annual = 1,
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Biannual = 2,
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Quarterly = 4,
        [System.Xml.Serialization.XmlEnumAttribute("12")]
        Monthly = 12,
        [System.Xml.Serialization.XmlEnumAttribute("36")]
        Decadely = 36,
        [System.Xml.Serialization.XmlEnumAttribute("56")]
        Weekly = 56,
    }
}
