/*
 * Pairs a stream with its temp file's path, so disposing closes the stream, then deletes the file
 * and silently ignores any failure.
 */
using System;
using System.IO;
using Helper.Module.Interfaces.Support;

namespace ZipNetHelper.Model
{
    public class TempZipData : ITempZipData, IDisposable
    {
        public void Dispose()
        {
            try
            {
                SourceStream.Dispose();

                if(File.Exists(PathToTempFile))
                    File.Delete(PathToTempFile);
            }
            catch{}
        }

        public Stream SourceStream {get;set;}
        public string PathToTempFile { get; set; }
    }
}
