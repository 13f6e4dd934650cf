using System;

namespace NativeLibs.Interfaces.CommonObject.CommonDelegate
{
    /// <summary>
    /// Вывод очередного блока потокового сообщения (PFN_CMSG_STREAM_OUTPUT).
    /// </summary>
    public delegate bool StreamOutputCallbackDelegate(IntPtr pvArg, IntPtr pbData, int cbData, bool fFinal);
}
