/*
 * XML Document element, which holds the Files of one document.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ExternalService.Services.OsIntegration.Models.Internal.ContainerDescription
{
  [Serializable]
  [DesignerCategory("code")]
  [XmlType(AnonymousType = true)]
  public class Document
  {
    [XmlElement(ElementName = "Files")]
    public Files Files { get; set; }
  }
}
