/*
 * Holds the route prefix shared by the SocFund controllers.
 */
namespace Router.SocFund
{
    public static class Constants
    {
        public const string ApiSocFundRoute = "api/socfund";
    }
}
