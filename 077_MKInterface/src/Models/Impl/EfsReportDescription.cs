using System.Xml.Serialization;

namespace MK.Interface.Models.Impl
{
    /// <summary>
    /// Основная информация об отчетности
    /// </summary>
    public class EfsReportDescription
    {
        /// <summary>
        /// Сокращённое наименование документа
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_efs_short_description")]
        public string ShortName { get; set; }
        /// <summary>
        /// Раздел
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_efs_section")]
        public string Section { get; set; }
        /// <summary>
        /// Подраздел
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_efs_subsection")]
        public string SubSection { get; set; }
        /// <summary>
        /// Вид (Первоначальный,Уточненный)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_efs_knd")]
        public string Knd { get; set; }
        /// <summary>
        /// Период
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_efs_period")]
        public string Period { get; set; }
        /// <summary>
        /// год
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_efs_year")]
        public string Year { get; set; }
        /// <summary>
        /// Вид корректировки:
        /// 
        /// 0 — Первоначальный отчет
        /// 1 — Уточненная отчетность (представлена в связи с уплатой страховых взносов (страховых взносов на страхование от несчастных случаев и профессиональных заболеваний) за истекший период текущего календарного года)
        /// 3 — Уточненная отчетность (представлена в связи с перерасчетом страховых взносов (страховых взносов на страхование от несчастных случаев и профессиональных заболеваний)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_efs_correction_type")]
        public string CorrectionType { get; set; }
    }
}
