using System;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Models.DbDocFlowsAdapter
{
    /// <summary>
    /// Информация о документообороте
    /// </summary>
    public class DbDocFlowsAdapterData
    {
        /// <summary>
        /// Идентификатор документооборота
        /// </summary>
        public string DocFlowId { get; set; }

        /// <summary>
        /// Описание документооборота
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Почтовый ящик
        /// </summary>
        public string BoxName { get; set; }

        /// <summary>
        /// Тип документооборота
        /// </summary>
        public DocFlowType DocFlowType { get; set; }

        /// <summary>
        /// Имя файла 
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Код документа
        /// </summary>
        public string Knd { get; set; }

        /// <summary>
        /// Версия формата
        /// </summary>
        public string FormVersion { get; set; }

        /// <summary>
        /// Отчётный год
        /// </summary>
        public string ReportingYear { get; set; }

        /// <summary>
        /// Период, за который сдается отчет
        /// </summary>
        public string ReportingRange { get; set; }

        /// <summary>
        /// Информация об организации
        /// </summary>
        public Common.OrgInfo OrgInfo { get; set; }

        /// <summary>
        /// Специфичная информация для конкретного ведомства
        /// </summary>
        public object SupportObject { get; set; }

        /// <summary>
        /// Дата отправки
        /// </summary>
        public DateTime SendDate { get; set; }
    }
}
