/*
 * Single entry point to all metadata: the metadata root directory, current version, replacement
 * XPaths per form and version, file name formats, and forms needing requisites.
 */
using FCRenamer.Abstractions;
using FCRenamer.Abstractions.Internal.Metadata.Replacement;
using System.Collections.Generic;

namespace FCRenamer.Abstractions.Internal.Metadata
{
    internal interface IMetadataProvider
    {
        string PathToRootMetaDir { get; }
        string GetCurrentVersion();
        List<ReplacementInfo> GetReplacerInfo(string knd, string version);
        string GetFileNameFormat(string id);
        KndRenamerList GetFormsThatNeedRequisites();
    }
}
