using System.Collections.Generic;

namespace OrgProvider.Router.Models
{
    /// <summary>
    /// Список организаций для страницы
    /// </summary>
    public class OrgListResponseMessage
    {
        public List<OrgInfo> Data { get; set; }

        public int Count { get; set; }
    }
}
