/*
 * Root of the container description XML, with the request time as an attribute and the DocFlow
 * tree below it. Generate builds the smallest valid tree for one file.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ExternalService.Services.OsIntegration.Models.Internal.ContainerDescription
{
  [Serializable]
  [DesignerCategory("code")]
  [XmlType(AnonymousType = true)]
  [XmlRoot(Namespace = "http://api-invoice.jalmevo.ru/meta", IsNullable = false, ElementName = "ContainerDescription")]
  public class RootContainerDesc
  {
    [XmlElement(ElementName = "DocFlow")]
    public DocFlow DocFlow { get; set; }

    [XmlAttribute(AttributeName = "RequestDateTime")]
    public string RequestDateTime { get; set; }

    public static RootContainerDesc Generate(DateTime requestDateTime, string filePath)
    {
      return new RootContainerDesc()
      {
        RequestDateTime = requestDateTime.ToString("s"),
        DocFlow = new DocFlow
        {
          Documents = new Documents
          {
            Document = new Document
            {
              Files = new Files
              {
                MainImage = new MainImage
                {
                  Path = filePath
                }
              }
            }
          }
        }
      };
    }
  }
}
