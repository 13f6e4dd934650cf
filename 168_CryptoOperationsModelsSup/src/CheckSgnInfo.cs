using System.Collections.Generic;

namespace CryptoOperations.Models.Sup
{
    /// <summary>
    /// Информация о проверке подписи:
    /// кол-во
    /// положительный ли результат
    /// массив инфо
    /// </summary>
    public class CheckSgnInfo : Interface.Sup.ICheckSgnInfo
    {
        /// <summary>
        /// Положительный ли результат проверки подписи
        /// </summary>
        public bool IsOk { get => _signsInfo.Count > 0 && _signsInfo.TrueForAll(si => si.SignOk); }

        /// <summary>
        /// Количество подписей наборе
        /// </summary>
        public int SignsCount { get => _signsInfo.Count; }

        /// <summary>
        /// Exposes the same list, so entries added through the interface collection still count in
        /// SignsCount and IsOk.
        /// </summary>
        ICollection<Interface.Sup.ISignInfo> Interface.Sup.ICheckSgnInfo.SignsInfo => _signsInfo;

        /// <summary>
        /// Информации о подписях
        /// </summary>
        List<Interface.Sup.ISignInfo> _signsInfo = new List<Interface.Sup.ISignInfo>();

        /// <summary>
        /// Добавление информации о подписи
        /// </summary>
        /// <param name="signInfo"></param>
        public void AddSignInfo(Interface.Sup.ISignInfo signInfo)
        {
            // No null check here; a null entry would make IsOk throw when TrueForAll reads SignOk.
            _signsInfo.Add(signInfo);
        }
    }
}
