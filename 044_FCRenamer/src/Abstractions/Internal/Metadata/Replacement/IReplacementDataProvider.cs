/*
 * Returns the replaceable XPaths for a form's KND and version.
 */
using System.Collections.Generic;

namespace FCRenamer.Abstractions.Internal.Metadata.Replacement
{
    internal interface IReplacementDataProvider : IMetadata
    {
        List<ReplacementInfo> GetReplacerInfo(string knd, string version);
    }
}
