/*
 * Exposes initialisation, one call that collects all stats, and disposal.
 */
using System;

namespace StatService.Interfaces
{
    public interface IStatCommonOperator : IDisposable
    {
        void Init();
        void CollectAllStat();
    }
}
