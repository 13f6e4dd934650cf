/*
 * Holds a temp file's path, an open stream over it and a file name, and disposing cleans both up
 * while ignoring errors.
 */
using Helper.Module.Interfaces.Support;
using System;
using System.IO;

namespace ZipNetHelper.Model
{
    public class ZipDescFile : IZipDescFile, IDisposable
    {
        public void Dispose()
        {
            try
            {
                // The stream is closed only if the file still exists, and it is closed before the
                // delete because an open handle can block deletion.
                if(File.Exists(PathToTempFile))
                {
                    SourceStream.Dispose();
                    File.Delete(PathToTempFile);
                }
            }
            catch{}
        }
        
        public Stream SourceStream { get;set; }

        public string PathToTempFile { get; set; }

        public string NameOfFile { get; set; }
    }
}
