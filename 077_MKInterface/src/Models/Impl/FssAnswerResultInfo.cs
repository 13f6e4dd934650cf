namespace MK.Interface.Models.Impl
{
    /// <summary>
    /// Тип документа ФСС - РСВ
    /// </summary>
    public class FssAnswerResultInfo
    {
        /// <summary>
        /// Хранение информации о докуметах, для которых получены спецификации
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_fss_result_idDocs")]
        public string FssResultIdDocs;
        
        /// <summary>
        /// Количество выходных документов по докуметах, для которых получены результаты спецификаций
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_fss_result_count_docs")]
        public string FssResultCountDocs;

        /// <summary>
        /// Тип выходных документов по докуметах, для которых получены спецификации
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_fss_result_type_doc")]
        public string FssResultTypeDoc;

        /// <summary>
        /// Статус выходного документа
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_fss_result_status")]
        public string FssResultStatus;
    }
}
