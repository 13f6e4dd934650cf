namespace EdoHandler.Regulations.Models.DescGenerator
{
    /// <summary>
    /// Класс, являющийся основой для генерации 
    /// </summary>
    public class CommonDescFileInfo
    {
        /// <summary>
        /// Информация о дополнительном документе: заполняется только в том случае, если документ является письмом (в остальных случаях - передается null)
        /// </summary>
        public object SupportInfo { get; set; }
        /// <summary>
        /// Year is a plain string, so no format or range is enforced here.
        /// </summary>
        public string Year { get; set; }
    }
}
