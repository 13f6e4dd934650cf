/*
 * Older public renamer contract and result type, declared beside the FCRenamer.Abstractions ones
 * and marked Obsolete so that any use raises a warning. The interface takes its stream-rename
 * arguments in the order input, info, output, and its result is a struct with public fields.
 */
using FCRenamer.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;

namespace FCRenamer
{
    [Obsolete("Используйте соответствующий метод в пространстве FCRenamer.Abstractions")]
    public interface IRenamer
    {
        ModifiedFile Rename(Stream input, RenamerInfo Information, Stream output);
        void Rename(string inputFilename, string outputFilename);
        string GenerateName(string id, Dictionary<string, string> dict);
        KndRenamerList GetFormsWhenNeedRequisetes();
    }


    [Obsolete("Используйте соответствующий метод в пространстве FCRenamer.Abstractions")]
    public struct ModifiedFile
    {
        public string newFileName;
        public bool contentModified;
    }
}
