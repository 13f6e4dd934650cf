using System;

namespace EdoHandler.Regulations.Models.DescGenerator.Department.Fss
{
    /// <summary>
    /// Класс, являющиц моделью для дополнительного файла-описания (для отчётов, получающих на вход XML)
    /// </summary>
    public class FssSupportDescription
    {
        /// <summary>
        /// Тип документа
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Наименование формы
        /// </summary>
        public string FormName { get; set; }
        /// <summary>
        /// РНС
        /// </summary>
        public string Rns { get; set; }
        /// <summary>
        /// КПС
        /// </summary>
        public string Kps { get; set; }
        /// <summary>
        /// Период
        /// </summary>
        public string Period { get; set; }
        /// <summary>
        /// Формат версии
        /// </summary>
        public string FormatVersion { get; set; }
        /// <summary>
        /// Наименование программы
        /// </summary>
        public string NameProgram { get; set; }
        /// <summary>
        /// Признак полномочий подписавшего
        /// </summary>
        public string Upoln { get; set; }
        /// <summary>
        /// Документ полномочий
        /// </summary>
        public string UpolnDoc { get; set; }
    }
}
