namespace EdoHandler.Regulations.Models.HeaderGenerator.Department
{
    /// <summary>
    /// Класс, который содержит информацию о информации состава файла-дескриптора транзакции для отправки поддерживающих сообщений  для Соцстраха (вспомогательных сообщений, не несущих полезной нагрузки)
    /// </summary>
    public class FssSupportMessageHeaderData : BaseDepartmentMessageHeaderData
    {

    }
}
