/*
 * Holds two sending flags. Both are true after construction, and the builder overwrites them from
 * the MkOnlineProxy section.
 */
using Config.Interfaces.Parts.MkSettings;
using Helper.Static.Common;

namespace Config.Parts.MkSetting
{
    public class MitaTroSettings : IMitaTroSettings
    {
        public MitaTroSettings()
        {
            SendWithStorage = true;
            SendWithZipIfError = true;
        }

        public bool SendWithStorage { get; set; }

        public bool SendWithZipIfError { get; set; }

        public override string ToString() => this.TypeToString();
    }
}
