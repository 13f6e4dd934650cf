using System.Collections.Generic;


namespace CryptoOperations.Interface.Sup
{
    /// <summary>
    /// IsOk only reports that at least one signature exists. Validity is read from each
    /// ISignInfo.SignOk.
    /// </summary>
    public interface ICheckSgnInfo
    {
        /// <summary>
        /// Признак наличия подписи  (хотя бы одной)
        /// </summary>
        bool IsOk { get; }

        /// <summary>
        /// Количество подписей
        /// </summary>
        int SignsCount { get; }


        /// <summary>
        /// Набор доп информации о поверке подписи
        /// </summary>
        ICollection<ISignInfo> SignsInfo { get; }
    }
}
