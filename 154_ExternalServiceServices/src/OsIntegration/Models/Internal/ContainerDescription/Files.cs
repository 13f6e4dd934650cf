/*
 * XML Files element, with one optional slot each for the main image, its signature and an
 * attachment; a null slot is left out when serialized.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ExternalService.Services.OsIntegration.Models.Internal.ContainerDescription
{
  [Serializable]
  [DesignerCategory("code")]
  [XmlType(AnonymousType = true)]
  public class Files
  {
    [XmlElement(ElementName = "MainImage")]
    public MainImage MainImage { get; set; }

    [XmlElement(ElementName = "MainImageSignature")]
    public MainImageSignature MainImageSignature { get; set; }

    [XmlElement(ElementName = "AttachmentImage")]
    public AttachmentImage AttachmentImage { get; set; }
  }
}
