using Db.Interfaces.Entities.MainDb.DocFlows;

namespace Services.Shared.Interfaces.Generics
{
    /// <summary>
    /// Скачивание контента документооборотов отдела
    /// </summary>
    public interface IContentLoader<TDocFlow> : IContentLoader where TDocFlow : DocFlowBase
    {
    }
}
