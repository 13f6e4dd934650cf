/*
 * Attributes of a document: a comment and an optional time of last change.
 */
using System;

namespace ExternalService.Services.OsIntegration.Models
{
  public class Attributes
  {
    public string CommentAttr { get; set; }
    public DateTime? LastChanged { get; set; }
  }
}
