/*
 * Sets where statistics are sent, whether to handle them, and how often.
 */
using System;

namespace Config.Interfaces.Parts
{
    public interface IStatSettings
    {
        string ServiceSendUri { get; }

        bool NeedOperateWithStat { get; }

        TimeSpan TimeBetweenStatSend { get; }
    }
}
