namespace CommonHandler.Interface.DocCircInfo.Models
{
    /// <summary>
    /// All fields are plain strings; no format or length check happens here.
    /// </summary>
    public class CompanyInfo
    {
        /// <summary>
        ///     ИНН Организации
        /// </summary>
        public string Inn { get; set; }
        
        /// <summary>
        ///     КПП Организации
        /// </summary>
        public string Kpp { get; set; }

        /// <summary>
        ///     Название Организации
        /// </summary>
        public string Name { get; set; }
    }
}
