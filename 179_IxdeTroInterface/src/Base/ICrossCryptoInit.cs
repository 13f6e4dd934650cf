using Microsoft.Extensions.Logging;

namespace IxdeTro.Interface.Base
{
    /// <summary>
    /// Параметры инициализации криптоядра: журнал, в который пишутся его сообщения.
    /// </summary>
    public interface ICrossCryptoInit
    {
        ILogger Logger { get; }
    }
}
