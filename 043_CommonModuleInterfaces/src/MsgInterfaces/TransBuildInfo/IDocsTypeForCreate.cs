/*
 * Contract pairing a document type code with the source content used to create that document.
 */
using Common.Interfaces.Enums;
using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using Common.Interfaces.Support;

namespace CommonModule.Interfaces.MsgInterfaces.TransBuildInfo
{
    public interface IDocsTypeForCreate
    {
        IContent SourceContentInfo { get;  }
        int DocType { get; }
    }
}
