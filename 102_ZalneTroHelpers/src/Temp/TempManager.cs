/*
 * Hands out temp files, and read-write streams over them, and deletes those files on disposal.
 * Each stream is registered with the dispose manager, so disposal closes the streams first and
 * then deletes the files; deleting a file while a FileStream still holds it can fail. Deletion
 * errors are logged per file and do not stop the loop. The name list is then nulled, so a later
 * dispose skips deletion.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using TempFldOperator.Interfaces;

using ZalneTro.Abstractions.Temp;

namespace ZalneTro.Helpers.Temp
{
	internal class TempManager : ITempManager
	{
		private readonly IDisposeManager _disposeManager;
		private readonly ITempFldOperator _globalTempFldOperator;
		private readonly ILogger<TempManager> _logger;

		private IList<string> _tempFileNames;

		public TempManager(IDisposeManager disposeManager, ILogger<TempManager> logger, ITempFldOperator globalTempFldOperator)
		{
			_disposeManager = disposeManager;
			_logger = logger;
			_globalTempFldOperator = globalTempFldOperator;
			_tempFileNames = new List<string>();
		}

		public Stream CreateStream()
		{
			var resStream = new FileStream(CreateTempFile(), FileMode.OpenOrCreate, FileAccess.ReadWrite);
			_disposeManager.AsyncDisposables.Add(resStream);
			return resStream;
		}

		public string CreateTempFile()
		{
			var filePath = _globalTempFldOperator.GetPathToTempFile();
			_tempFileNames.Add(filePath);
			return filePath;
		}

		public void Dispose()
		{
			// The dispose manager is scoped, so this also disposes everything else registered with
			// it in the same scope, not only streams from this manager.
			_disposeManager.Dispose();
			DeleteTempFiles();
		}

		public async ValueTask DisposeAsync()
		{
			await _disposeManager.DisposeAsync();
			DeleteTempFiles();
		}

		private void DeleteTempFiles()
		{
			try
			{
				if (_tempFileNames == null)
					return;
				foreach (var itemName in _tempFileNames)
				{
					try
					{
						File.Delete(itemName);
					}
					catch (System.Exception e)
					{
						_logger.LogError(e, "Ошибка при удалении временных файлов в цикле!");
					}
				}

				_tempFileNames = null;
			}
			catch (System.Exception e)
			{
				_logger.LogError(e, "Ошибка при удалении временных файлов!");
			}
		}
	}
}
