using System;
using System.IO;

namespace TxCommunicationService.Interfaces
{
    /// <summary>
    /// Отправка подготовленной статистики.
    /// </summary>
    public interface ITxStatSendService : IDisposable
    {
        /// <summary>
        /// Sends the prepared body and closes the stream; true when the receiver answered.
        /// </summary>
        bool SendStat(Stream preparedStream);
    }
}
