/*
 * Collects statistics and passes the results to the given callback.
 */
using System;

namespace StatService.Net.Interfaces.Support
{
    public interface IStatCollector
    {
        void CollectAndMakeActionToCollectedStat (Action<Models.IStatCollectResult> statNewCollectorAction);
    }
}
