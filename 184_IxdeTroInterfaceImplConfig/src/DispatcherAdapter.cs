using System;
using System.Windows.Threading;

namespace IxdeTro.Interface.Impl.Config
{
    /// <summary>
    /// Диспетчер окна хоста, в потоке которого показывается запрос PIN, и дескриптор родительского окна.
    /// Задается первой открытой страницей.
    /// </summary>
    public static class DispatcherAdapter
    {
        public static Dispatcher Dispatcher { get; set; }

        public static IntPtr ReferentHandler { get; set; }
    }
}
