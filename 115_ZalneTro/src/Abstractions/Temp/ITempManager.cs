using System;
using System.IO;

namespace ZalneTro.Abstractions.Temp
{
	public interface ITempManager: IDisposable, IAsyncDisposable
	{
		/// <summary>
		/// Returns only a path; the caller opens the file itself.
		/// </summary>
		string CreateTempFile();

		/// <summary>
		/// Создание временного стима, файл временный может быть создан на диске
		/// </summary>
		Stream CreateStream();
	}
}
