/*
 * Policyholder fields shared in the common namespace: RegNumber, Inn and a nested
 * RegistrationAddress that serializes as a full Address element.
 */
using System.Xml.Serialization;

namespace DocumentXmlDesc.PfrDocInfo.Common
{
    public class CommonFieldPolicyholder
    {
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "РегНомер")]
        public string RegNumber { get; set; }

        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "ИНН")]
        public string Inn { get; set; }

        /// <summary>
        /// A null RegistrationAddress writes no address element.
        /// </summary>
        [XmlElement(Namespace = "http://пф.рф/УТ/2017-08-21", ElementName = "АдресРегистрации")]
        public Address RegistrationAddress { get; set; }
    }
}
