namespace ZalneTro.Abstractions.Enums
{
    /// <summary>
    ///     Направление загружаемого контейнера
    /// </summary>
    public enum LoadContainerDirection
    {
        /// <summary>
        ///     Входящий (получен из канала связи)
        /// </summary>
        In,
        /// <summary>
        ///     Исходящий (создан для отправки)
        /// </summary>
        Out,
        /// <summary>
        ///     Входящий, уже расшифрованный входным обработчиком: о шифровании документа говорит его признак
        /// </summary>
        Input,

        Incoming = In,
        FromTk = In,
        FromSource = In,
        ReadSign = Input,
        Request = In,
        OwnFormat = Input,
        Send = Out,
        ForSending = Out,
        Forward = Out
    }
}
