/*
 * Signature file entry; gets its Path attribute from MainImage.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ExternalService.Services.OsIntegration.Models.Internal.ContainerDescription
{
  [Serializable]
  [DesignerCategory("code")]
  [XmlType(AnonymousType = true)]
  public class MainImageSignature : MainImage
  {
  }
}
