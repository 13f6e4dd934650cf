/*
 * Reads kndRenamer.json from the metadata directory once, at construction, and deserializes it
 * with Newtonsoft.Json into the list of forms needing requisites. Later reads return that same
 * instance, and a missing or unreadable file throws from the constructor.
 */
using System.IO;
using FCRenamer.Abstractions;
using FCRenamer.Abstractions.Internal.Metadata;
using FCRenamer.Abstractions.Internal.Metadata.KndRenamer;
using Newtonsoft.Json;

namespace FCRenamer.Metadata.KndRenamer
{
    internal class KndRenamerDataProvider : IKndRenamerDataProvider
    {
        public Abstractions.KndRenamerList FormsThatNeedRequisites { get; }

        public string FileName => "kndRenamer.json";

        public KndRenamerDataProvider(string pathToMetaDirectory)
        {
            string pathToMetaFile = Path.Combine(pathToMetaDirectory, FileName);
            FormsThatNeedRequisites = JsonConvert.DeserializeObject<Abstractions.KndRenamerList>(File.ReadAllText(pathToMetaFile));
        }
    }
}
