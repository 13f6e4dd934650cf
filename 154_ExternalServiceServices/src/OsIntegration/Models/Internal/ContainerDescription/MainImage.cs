/*
 * Base file entry whose file reference is kept in the Path XML attribute.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ExternalService.Services.OsIntegration.Models.Internal.ContainerDescription
{
  [Serializable]
  [DesignerCategory("code")]
  [XmlType(AnonymousType = true)]
  public class MainImage
  {
    [XmlAttribute(AttributeName = "Path")]
    public string Path { get; set; }
  }
}
