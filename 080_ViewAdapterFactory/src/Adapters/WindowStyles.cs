using System;

namespace View.Adapter.Factory.Adapters
{
    /// <summary>
    /// Стили окна Win32, с которыми создается дочернее окно страницы.
    /// </summary>
    [Flags]
    public enum WindowStyles : uint
    {
        WS_MAXIMIZE = 0x01000000,
        WS_VISIBLE = 0x10000000,
        WS_CHILD = 0x40000000
    }
}
