/*
 * Contract holding the set of XML signers used to sign SOAP data.
 */
using System.Collections.Generic;

namespace CommonModule.Interfaces.Input.SignSoapData
{
    public interface ISignSoapData
    {
        IEnumerable<IXmlSigner> XmlSigners { get; set; }
    }
}
