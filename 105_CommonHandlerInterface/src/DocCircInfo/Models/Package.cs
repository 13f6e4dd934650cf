using System;
using System.Collections.Generic;

namespace CommonHandler.Interface.DocCircInfo.Models
{
    /// <summary>
    /// One package in a document flow. Nothing is initialised here, so Sender, Receiver,
    /// MainDocInfo and SignInfos may be null. SendDate is null when no date is set.
    /// </summary>
    public class Package
    {
        /// <summary>
        ///     Отправитель пакета
        /// </summary>
        public Participant Sender { get; set; }

        /// <summary>
        ///     Получатель пакета
        /// </summary>
        public Participant Receiver { get; set; }
        
        /// <summary>
        ///     Главный документ пакета
        /// </summary>
        public DocInfo MainDocInfo { get; set; }

        /// <summary>
        ///     Информация о подписях, которыми подписан документ
        /// </summary>
        public List<SignInfo> SignInfos { get; set; }

        /// <summary>
        ///     Дата отправки пакета	
        /// </summary>
        public DateTime? SendDate { get; set; }

        /// <summary>
        ///     Название пакета
        /// </summary>
        public string Title { get; set; }
    }
}
