namespace OnlineMkProxy.Config.Interfaces.PartSett
{
    public interface IInitiatorSettings
    {
        string IntiatorName { get; }
        string InitiatorVerion { get; }
    }
}
