using System;
using StatService.Interfaces.Enums;
using StatService.Interfaces.Models;
using StatService.Interfaces.StatItemsPart;

namespace StatService.Model
{
    /// <summary>
    /// Holds one provider result. TypeOfSerObject is the type passed to the XML serializer together
    /// with CollectabledData. Results with IsCollectSuccessAndNeedSend false are not sent.
    /// </summary>
    public class StatCollectResult : IStatCollectResult
    {
        /// <summary>
        /// Тип провайдера данных, для которого был сформирован результат
        /// </summary>
        public StatCollectableType StatCollectableType { get; set; }

        /// <summary>
        /// Должно быть установлено в True если провайдер данных определил что результат сбора можно использовать и отправлять!
        /// </summary>
        public bool IsCollectSuccessAndNeedSend { get; set; }

        /// <summary>
        /// Собранные данные провайдером данных
        /// </summary>
        public IStatCommonObject CollectabledData { get; set; }

        /// <summary>
        /// Версия собранной статистики!
        /// </summary>
        public string VersionOfCollectStat { get; set; }

        /// <summary>
        /// Тип сериализуемого объекта!
        /// </summary>
        public Type TypeOfSerObject { get; set; }
    }
}
