namespace Db.Interfaces.Common
{
    /// <summary>
    /// Запись, которая переносится конвертером в новые таблицы
    /// </summary>
    public interface IConverted
    {
        string DocFlowId { get; }

        short Converted { get; set; }
    }
}
