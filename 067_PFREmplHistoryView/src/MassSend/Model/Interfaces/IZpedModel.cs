using System.Collections.Generic;

namespace PFR_EmplHistoryView.MassSend.Model.Interfaces
{
    /// <summary>
    /// The requests of the mass form, sent one by one.
    /// </summary>
    public interface IZpedModel
    {
        IReadOnlyList<ZpedItem> Items { get; }

        /// <summary>
        /// Writes the item's request file and hands it to the host; false when it could not be written.
        /// </summary>
        bool Send(ZpedItem item);
    }
}
