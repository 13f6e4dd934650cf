namespace Db.Interfaces.Entities.DoverDb
{
    /// <summary>
    /// Keeps raw XML as text under a string key.
    /// </summary>
    public class Options
    {
        /// <summary>
        ///     id for saving format/financeDocTypePr
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        ///     data
        /// </summary>
        public string DataXml { get; set; }
    }
}
