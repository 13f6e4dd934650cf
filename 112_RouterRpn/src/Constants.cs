namespace Router.Rpn
{
    /// <summary>
    /// Every controller in this module shares this route prefix; changing it moves all their
    /// endpoints.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// API route
        /// </summary>
        public const string ApiRpnRoute = "api/rpn";
    }
}
