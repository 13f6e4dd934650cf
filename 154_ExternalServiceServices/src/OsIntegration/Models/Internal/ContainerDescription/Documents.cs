/*
 * XML Documents element; it holds exactly one Document.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ExternalService.Services.OsIntegration.Models.Internal.ContainerDescription
{
  [Serializable]
  [DesignerCategory("code")]
  [XmlType(AnonymousType = true)]
  public class Documents
  {
    [XmlElement(ElementName = "Document")]
    public Document Document { get; set; }
  }
}
