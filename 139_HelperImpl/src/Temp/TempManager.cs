/*
 * Hands out temporary file paths and read-write file streams over them, and cleans both up at
 * disposal. Paths come from the injected ITempFldOperator and are remembered here; streams are
 * handed to the shared DisposeManager so it closes them. Dispose and DisposeAsync first dispose
 * that manager, then delete every remembered file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Helper.Interface.Temp;
using Microsoft.Extensions.Logging;
using TempFldOperator.Interfaces;

namespace Helper.Impl.Temp
{
    class TempManager: ITempManager
    {
        private readonly IDisposeManager _disposeManager;
        private readonly ITempFldOperator _globalTempFldOperator;
        private readonly ILogger<TempManager> _logger;
        private IList<string>? _tempFileNames;
        
        public TempManager(IDisposeManager disposeManager, ILogger<TempManager>logger, ITempFldOperator globalTempFldOperator)
        {
            _disposeManager = disposeManager;
            _logger = logger;
            _globalTempFldOperator = globalTempFldOperator;
            _tempFileNames = new List<string>();
        }
        
        public Stream CreateStream()
        {
            // OpenOrCreate with ReadWrite lets the caller write to and read back the new temp
            // file; its path is also recorded by CreateTempFile.
            var stream = new FileStream(CreateTempFile(), FileMode.OpenOrCreate, FileAccess.ReadWrite);
            
            //Всегда помечаем, что нужно удалить стриим
            _disposeManager.AsyncDisposables.Add(stream);
            
            return stream;
        }
        
        public string CreateTempFile()
        {
            var fileName = _globalTempFldOperator.GetPathToTempFile();
            
            //Всегда помечаем, что нужно удалить файл
            _tempFileNames!.Add(fileName);
            
            return fileName;
        }

        public void Dispose()
        {
            // Streams are closed before deletion so the files are no longer held open by this
            // process when File.Delete runs.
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
                if (_tempFileNames == null) return;
                
                foreach (var tempFileName in _tempFileNames)
                {
                    // Each file is deleted in its own try, so one failure is logged and the
                    // remaining files are still attempted.
                    try
                    {
                        File.Delete(tempFileName);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Ошибка при удалении временных файлов в цикле!");
                    }
                }

                // Dropping the list makes a later Dispose or DisposeAsync skip deletion.
                _tempFileNames = null;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex,"Ошибка при удалении временных файлов!");
            }
        }
    }
}
