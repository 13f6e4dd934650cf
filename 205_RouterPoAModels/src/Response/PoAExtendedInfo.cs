namespace Router.PoA.Models.Response
{
    public class PoAExtendedInfo
    {
        /// <summary>
        /// A free-text field, which is null when not set.
        /// </summary>
        public string ExtendedInfo { get; set; }
    }
}
