using System;
using System.IO;

namespace Helper.Interface.Temp
{
    /// <summary>
    /// The temp files and streams of one scope; they are gone when the scope ends.
    /// </summary>
    public interface ITempManager : IDisposable, IAsyncDisposable
    {
        Stream CreateStream();

        string CreateTempFile();
    }
}
