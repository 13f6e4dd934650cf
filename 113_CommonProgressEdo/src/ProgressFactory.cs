/*
 * Parses a progress JSON string into ProgressInfo with default Newtonsoft.Json settings, so
 * malformed JSON throws.
 */
using Common.ProgressEdo.Interfaces;

namespace Common.ProgressEdo
{
    public class ProgressFactory : IProgressFactory
    {
        public ProgressInfo CreateProgress(string progress)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ProgressInfo>(progress);
        }
    }
}
