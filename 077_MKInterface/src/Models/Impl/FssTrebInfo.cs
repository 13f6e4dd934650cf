namespace MK.Interface.Models.Impl
{
    /// <summary>
    /// Получение требования о представлении ответных документов пенсионного фонда
    /// </summary>
    public class FssTrebInfo
    {
        /// <summary>
        /// Количество ответных документов пенсионного фонда
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_fss_treb_count_docs")]
        public string FssTrebCountDocs;
        
        
        /// <summary>
        /// Тип ответных документов пенсионного фонда
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fc_fss_treb_typeDoc")]
        public string FssTrebTypeDoc;
    }
}
