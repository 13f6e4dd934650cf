using System;
using System.Collections.Generic;

namespace ZalneTro.Abstractions.Temp
{
	/// <summary>
	/// Менеджер для отчистки объектов которые не имеют сборщика мусора и не могут быть оффлоднуты в БД
	/// </summary>
	public interface IDisposeManager: IDisposable, IAsyncDisposable
	{
		/// <summary>
		/// Sync and async disposables are kept in separate lists, matching the two dispose
		/// interfaces implemented.
		/// </summary>
		IList<IDisposable> Disposables { get; }
		IList<IAsyncDisposable> AsyncDisposables { get; }
	}
}
