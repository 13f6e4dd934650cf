/*
 * Plain holder of a numeric error code and its message.
 */
namespace DossierLoader
{
    public class ErrorPacket
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
