/*
 * Contract for a collector that reports its stat kind and version and hands collected results to a
 * caller-supplied callback.
 */
using StatService.Net.Interfaces.Enums;
using StatService.Net.Interfaces.Models;
using System;

namespace StatService.Net.Interfaces.Base
{
    public interface IStatBaseCollector
    {
        StatCollectableType StatType { get; }
        string VersionOfStat { get; }

        void CollectTypedStatInDomainType (Action<IStatCollectResult> collectSuccessResult);
    }
}
