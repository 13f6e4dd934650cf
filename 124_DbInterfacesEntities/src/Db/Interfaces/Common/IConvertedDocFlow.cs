namespace Db.Interfaces.Common
{
    /// <summary>
    /// Документооборот старой таблицы, который переносится конвертером
    /// </summary>
    public interface IConvertedDocFlow : IConverted
    {
        int Folder { get; }
    }
}
