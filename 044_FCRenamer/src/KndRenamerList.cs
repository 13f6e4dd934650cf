/*
 * Obsolete holder that only exposes a settable list of KndRenamerItem entries.
 */
using System.Collections.Generic;

namespace FCRenamer
{
    [System.Obsolete("Используйте соответствующий метод в пространстве FCRenamer.Abstractions")]
    public class KndRenamerList
    {
        public List<KndRenamerItem> Data { get; set; }
    }
}
