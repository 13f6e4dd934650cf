using System;
using System.Collections.Generic;
using MK.Interface.Models.Impl;

namespace EdoHandler.Regulations.Models.DescGenerator.Department.SocFund.Efs
{
    /// <summary>
    /// Класс, содержащий информацию о дополнительных сведениях для ЕФС-1
    /// </summary>
    internal class EfsReportSupportDesc
    {
        /// <summary>
        /// Дата отправки
        /// </summary>
        public DateTime SendDate { get; set; }

        /// <summary>
        /// Информация об отчетах из аналитической части
        /// </summary>
        public List<EfsReportDescription> EfsReportDesc { get; set; }

        /// <summary>
        /// Идентификатор документа (обёртки XML)
        /// </summary>
        public string IdDocument { get; set; }

        /// <summary>
        /// Имя XML-файла
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// РНС
        /// </summary>
        public string Rns { get; set; }
    }
}
