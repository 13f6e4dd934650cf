namespace Services.Shared.Models
{
    /// <summary>
    /// Параметры запроса списка документооборотов
    /// </summary>
    public class DocFlowFetchParams
    {
        public OrderBy OrderColumn { get; set; }

        public bool IsSortDescending { get; set; }

        public string BoxName { get; set; }

        public int GroupId { get; set; }

        public int Take { get; set; }

        public int Offset { get; set; }

        public SearchModel SearchModel { get; set; }

        public bool IncludeUnreadCount { get; set; }
    }
}
