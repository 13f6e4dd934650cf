using System;
using System.Collections.Generic;

namespace Helper.Interface.Temp
{
    /// <summary>
    /// What a scope must release when it ends.
    /// </summary>
    public interface IDisposeManager : IDisposable, IAsyncDisposable
    {
        IList<IDisposable> Disposables { get; }

        IList<IAsyncDisposable> AsyncDisposables { get; }
    }
}
