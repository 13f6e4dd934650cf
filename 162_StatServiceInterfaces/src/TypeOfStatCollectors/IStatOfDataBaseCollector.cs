/*
 * Collector variant that also exposes a file mask string.
 */
using StatService.Interfaces.Base;

namespace StatService.Interfaces.TypeOfStatCollectors
{
    public interface IStatOfDataBaseCollector : IStatBaseCollector
    {
        string FileMask { get; }
    }
}
