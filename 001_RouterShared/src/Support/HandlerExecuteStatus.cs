/*
 * Integer constants equal to the HTTP status codes 200, 400, 404 and 500.
 */
namespace Router.Shared.Support
{
    public static class HandlerExecuteStatus
    {
        public const int Ok = 200;
        public const int BadRequest = 400;
        public const int NotFound = 404;
        public const int InternalServerError = 500;
    }
}
