/*
 * Outcome of one collection run, carrying the collected data, its version, a send flag and the
 * type used to serialize it.
 */
using StatService.Interfaces.Enums;
using System;
using StatService.Interfaces.StatItemsPart;

namespace  StatService.Interfaces.Models
{
    /// <summary>
    /// Результат сбора статистики из коллекторов.
    /// </summary>
    public interface IStatCollectResult
    {
        StatCollectableType StatCollectableType { get; }

        bool IsCollectSuccessAndNeedSend { get; }

        IStatCommonObject CollectabledData { get; }

        string VersionOfCollectStat { get; }

        /// <summary>
        /// Matches the typeOfObject argument of IStatSerializationHelper.SerializeStatInfo.
        /// </summary>
        Type TypeOfSerObject { get; }
    }
}
