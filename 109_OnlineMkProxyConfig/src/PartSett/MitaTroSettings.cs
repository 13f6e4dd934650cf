using OnlineMkProxy.Config.Interfaces.PartSett;

namespace OnlineMkProxy.Config.PartSett
{
    /// <summary>
    /// Both flags default to false, so upload and the zip fallback are off until configured.
    /// </summary>
    public class MitaTroSettings : IMitaTroSettings
    {
        /// <summary>
        /// Загружать ли файл в CloudStorage
        /// </summary>
        public bool LoadFileWithCloudStorage { get; set; }
        /// <summary>
        /// Отправлять ли файл в zip архиве, если во время проверок произошла ошибка работы с CloudStorage
        /// </summary>
        public bool SendWithZipIfCloudError { get; set; }

        public override string ToString()
        {
            return this.GetAllMembersInString();
        }

        public MitaTroSettings()
        {
            
        }
    }
}
