/*
 * Outcome of one collection: the stat kind, the collected object, its type for serialization, its
 * version, and whether it should be sent.
 */
using StatService.Net.Interfaces.Enums;
using StatService.Net.Interfaces.StatItemsPart;
using System;

namespace StatService.Net.Interfaces.Models
{
    public interface IStatCollectResult
    {
        StatCollectableType StatCollectableType { get; }
        IStatCommonObject CollectabledData { get; }
        Type TypeOfSerObject { get; }        
        string VersionOfCollectStat { get; }
        bool IsCollectSuccessAndNeedSend { get; }
    }
}
