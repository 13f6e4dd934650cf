/*
 * Holds one open archive: the ZipFile, the temp-file stream it is read from or saved to, and the
 * streams to dispose when the archive is closed.
 */
using System;
using System.Collections.Generic;
using Helper.Interfaces.Zip.Support;
using Ionic.Zip;

namespace Helper.Zip.Net4.Model
{
    public class ZipIArchiveSourceInfo : IZipIArchiveSourceInfo
    {
        public TxFileStream ZipArchiveSavedStream
        {
            get;
            set;
        }

        public ZipFile ZipArchiveInfo
        {
            get;
            set;
        }

        public List<IDisposable> StreamToDispose
        {
            get;
            set;
        }


    }
}
