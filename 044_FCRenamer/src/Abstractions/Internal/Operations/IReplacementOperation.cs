/*
 * Rewrites chosen values of an input file stream into an output stream.
 */
using System.Collections.Generic;
using System.IO;

namespace FCRenamer.Abstractions.Internal.Operations
{
    internal interface IReplacementOperation
    {
        void ReplaceFileElements(string fileName, Stream inputFileContent, Stream outputFileContent, Dictionary<string, string> dataToReplace);
    }
}
