namespace OnlineMkProxy.Config.Interfaces.PartSett
{
    public interface IMitaTroSettings
    {
        bool LoadFileWithCloudStorage { get; }
        bool SendWithZipIfCloudError { get; }
    }
}
