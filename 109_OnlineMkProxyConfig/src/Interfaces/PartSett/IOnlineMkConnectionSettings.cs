using System;

namespace OnlineMkProxy.Config.Interfaces.PartSett
{
    public interface IOnlineMkConnectionSettings
    {
        TimeSpan TimeOut { get; }
        string ServiceConnectionAddress { get; }
        TimeSpan TimeBtwReqRes { get; }
        int CountOfTryGetResult { get; }
        string TestQueueName { get; }
    }
}
