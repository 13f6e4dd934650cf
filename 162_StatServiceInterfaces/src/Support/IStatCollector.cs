/*
 * Collects stats and passes results to the supplied action instead of returning them.
 */
using StatService.Interfaces.Models;
using System;

namespace StatService.Interfaces.Support
{
    public interface IStatCollector
    {
        void CollectAndMakeActionToCollectedStat(
            Action<IStatCollectResult> statNewCollectorAction);
    }
}
