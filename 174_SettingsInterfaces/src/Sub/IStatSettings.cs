/*
 * Read-only statistics switch, TimeSpan interval between sends, and target URI.
 */
using System;

namespace Settings.Interfaces.Sub
{
    public interface IStatSettings
    {
        bool NeedOperateWithStat { get; }

        TimeSpan TimeBetweenStatSend { get; }

        string ServiceSendUri { get; }
    }
}
