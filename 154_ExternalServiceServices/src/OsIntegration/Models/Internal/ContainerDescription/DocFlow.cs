/*
 * XML DocFlow element, which holds the Documents element of a container description.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ExternalService.Services.OsIntegration.Models.Internal.ContainerDescription
{
  [Serializable]
  [DesignerCategory("code")]
  [XmlType(AnonymousType = true)]
  public class DocFlow
  {
    [XmlElement(ElementName = "Documents")]
    public Documents Documents { get; set; }
  }
}
