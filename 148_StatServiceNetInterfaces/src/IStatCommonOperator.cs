/*
 * Disposable entry point that triggers collection of all statistics.
 */
using System;

namespace StatService.Net.Interfaces
{
    public interface IStatCommonOperator : IDisposable
    {
        void CollectAllStat ();
    }
}
