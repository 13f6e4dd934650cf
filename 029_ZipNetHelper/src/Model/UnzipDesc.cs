/*
 * Holds the path of an extraction folder; disposing removes that folder and all its contents if it
 * still exists.
 */
using Helper.Module.Interfaces.Support;
using System;
using System.IO;

namespace ZipNetHelper.Model
{
    public class UnzipDesc : IUnzipDesc, IDisposable
    {
        public void Dispose()
        {
            if(Directory.Exists(PathToFolderWithData))
                Directory.Delete(PathToFolderWithData, true);
        }

        public string PathToFolderWithData { get; set; }
    }
}
