// The module-system twin of 177_HelperInterfaces: the same names in the synchronous DotNetZip form that this part implements.
using System;
using System.Collections.Generic;
using Ionic.Zip;

namespace Helper.Interfaces.Zip.Support
{
    /// <summary>
    /// Архив в работе, временный файл для него и потоки, закрываемые вместе с ним.
    /// </summary>
    public interface IZipIArchiveSourceInfo
    {
        TxFileStream ZipArchiveSavedStream { get; set; }

        ZipFile ZipArchiveInfo { get; set; }

        List<IDisposable> StreamToDispose { get; set; }
    }
}
