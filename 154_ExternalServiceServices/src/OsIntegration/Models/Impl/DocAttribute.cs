/*
 * Implements IDocAttribute as a comment and an optional last-update time.
 */
using System;
using ExternalService.Interface.OsIntegration.Models;

namespace ExternalService.Services.OsIntegration.Models.Impl
{
  public class DocAttribute : IDocAttribute
  {
    public string Comment { get; set; }
    public DateTime? LastUpdate { get; set; }
  }
}
