/*
 * Collector variant for database statistics that adds a FileMask string.
 */
using StatService.Net.Interfaces.Base;
using StatService.Net.Interfaces.StatItemsPart;

namespace StatService.Net.Interfaces.TypeOfStatCollectors
{
#nullable enable

    public interface IStatOfDataBaseCollector : IStatBaseCollector
    {
        string FileMask { get; }
    }
}
