namespace IxdeTro.Interface.Base
{
    /// <summary>
    /// Запрос имени нового контейнера у пользователя; пустое имя - отказ.
    /// </summary>
    public interface ICrossCryptoContainerNameEnquirer
    {
        string EnquireContainerName(string previousContainerName);
    }
}
