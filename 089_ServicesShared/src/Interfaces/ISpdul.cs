using System.Collections.Generic;
using Services.Shared.Models;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Справочник видов документов, удостоверяющих личность
    /// </summary>
    public interface ISpdul
    {
        List<SpdulModel> Load();
    }
}
