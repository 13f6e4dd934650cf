/*
 * Declares the internal contract for converters that turn one source file or many source files
 * into a single result file or into a directory. Each conversion reports through a progress object
 * and a performance counter, and this file also declares that counter's interface.
 */
using System;
using System.Collections.Generic;
using Jalmevo.WELTERIX.DocEngine.Interaction;
using Jalmevo.WELTERIX.DocEngine.Interaction.ProcessProgress;

namespace DocEngineIntegration.Interfaces
{
    internal interface IInternalConverter
    {
        bool Convert(ISourceFile sourceFile, string resultFilePath, IProcessProgress processProgress, IPerformanceCounter performanceCounter);
        bool Convert(IEnumerable<ISourceFile> sourcesFilePath, string resultFilePath, IProcessProgress processProgress, IPerformanceCounter performanceCounter);
        IDocumentConverterResult ConvertToDirectory(ISourceFile sourceFile, string resultDirectoryPath, IProcessProgress processProgress, IPerformanceCounter performanceCounter);
        IDocumentConverterResult ConvertToDirectory(IEnumerable<ISourceFile> sourcesFile, string resultDirectoryPath, IProcessProgress processProgress, IPerformanceCounter performanceCounter);
    }

    public interface IPerformanceCounter
    {
        /// <summary>
        /// Init takes the total tick count, and Update then reports the current tick; the label is
        /// optional and defaults to null.
        /// </summary>
        void Init(int tickCount);
        void Update(int currentTick, string label = null);
    }
}
