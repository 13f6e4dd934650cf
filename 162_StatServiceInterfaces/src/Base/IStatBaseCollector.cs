/*
 * Describes a collector that reports its stat type and version.
 */
using StatService.Interfaces.Enums;
using StatService.Interfaces.Models;

namespace StatService.Interfaces.Base
{
    public interface IStatBaseCollector
    {
        StatCollectableType StatType { get; }

        string VersionOfStat { get; }

        /// <summary>
        /// Results go to the supplied callback rather than being returned.
        /// </summary>
        void CollectTypedStatInDomainType(System.Action<IStatCollectResult> collectSuccessResult);
    }
}
