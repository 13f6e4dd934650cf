/*
 * Public renamer contract: stream rename using requester details, config-file-driven rename, name
 * generation for a form, the list of forms needing requisites, and element replacement in a file.
 */
using System.Collections.Generic;
using System.IO;

namespace FCRenamer.Abstractions
{
    public interface IRenamer
    {
        ModifiedFile Rename(Stream input, Stream output, RenamerInfo info);
        void Rename(string configFilePath, string resultFilePath);
        string GenerateName(string knd, Dictionary<string, string> additionalParams);
        KndRenamerList GetFormsThatNeedRequisites();
        void ReplaceFileElements(string fileName, Stream inputFileContent, Stream outputFileContent, Dictionary<string, string> dataToReplace);
    }
}
