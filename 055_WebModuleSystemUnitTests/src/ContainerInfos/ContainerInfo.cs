/*
 * Holds a package together with an optional name and a list of documents. The constructor starts
 * Documents empty so callers can add to it at once.
 */
using System.Collections.Generic;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace WebModuleSystem.UnitTests.ContainerInfos
{
    public class ContainerInfo
    {
        public ContainerInfo()
        {
            Documents = new List<IDocument>();
        }

        public string? Name { get; set; }
        public IPackage Package { get; set; }
     
        public List<IDocument> Documents { get; set; }
    }
}
