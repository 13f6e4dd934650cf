namespace MK.Interface.Models.Impl
{
    /// <summary>
    /// Ответные документы
    /// </summary>
    public class FssAnswerInfo
    {
        /// <summary>
        /// Хранение информации о докуметах, для которых получены спецификации
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_fss_asnwer_idDocs")]
        public string FssResultIdDocs;
        
        /// <summary>
        /// Количество выходных документов по докуметах, для которых получены спецификации
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_fss_answer_count_docs")]
        public string FssAnswerCountDocs;

        /// <summary>
        /// Тип выходных документов по докуметах, для которых получены спецификации
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_fss_answer_type_doc")]
        public string FssAnswerTypeDoc;
    }
}
