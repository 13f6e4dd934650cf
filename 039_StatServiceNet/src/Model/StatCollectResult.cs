/*
 * Carries one collected item from a stat source to the sender: the payload, its source type and
 * version, the runtime type used to serialize it, and whether it should be sent.
 */
using StatService.Net.Interfaces.Enums;
using StatService.Net.Interfaces.Models;
using StatService.Net.Interfaces.StatItemsPart;
using System;


namespace StatService.Net.Model
{
    public class StatCollectResult : IStatCollectResult
    {
        public StatCollectableType StatCollectableType { get; set; }
        public bool IsCollectSuccessAndNeedSend { get; set; }
        public IStatCommonObject CollectabledData { get; set; }
        public string VersionOfCollectStat { get; set; }
        public Type TypeOfSerObject { get; set; }
    }
}
