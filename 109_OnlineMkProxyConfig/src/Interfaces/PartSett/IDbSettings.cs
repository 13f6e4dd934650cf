namespace OnlineMkProxy.Config.Interfaces.PartSett
{
    public interface IDbSettings
    {
        string PathToDirOfDb { get; }
        string NameOfDb { get; }
    }
}
