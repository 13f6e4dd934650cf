using System.IO;

namespace StatService.Interfaces.Support
{
    /// <summary>
    /// Подготовка собранной информации для отправки.
    /// </summary>
    public interface IPrepareStatToSend
    {
        /// <summary>
        /// Подготовка информации для отправки.
        /// </summary>
        /// <param name="collectedStatInfo">Собранная информация.</param>
        /// <returns>Подготовленный поток информации.</returns>
        Stream PrepareStatInfoToSend(Stream collectedStatInfo);
    }
}
