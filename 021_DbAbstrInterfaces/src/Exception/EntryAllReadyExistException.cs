/*
 * Exception type that carries only a message string and derives from System.Exception.
 */
namespace DbAbstr.Interfaces.Exception
{
    public class EntryAllReadyExistException : System.Exception
    {
        public EntryAllReadyExistException(string mes) : base(mes)
        {
        }
    }
}
