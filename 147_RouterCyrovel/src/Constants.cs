/*
 * Holds the base route prefix string for the Cyrovel API.
 */
namespace Router.Cyrovel
{
    public static class Constants
    {
        public const string ApiCyrovelRoute = "api/cyrovel";
    }
}
