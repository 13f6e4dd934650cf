namespace OnlineMkProxy.Config.Interfaces.PartSett
{
    public interface ICommonStatConfig
    {
        bool NeedWorkWithStat { get; }
        string FormatNameOfDb { get; }
        string PathToDb { get; }
    }
}
