/*
 * Exception type that carries only an error text and derives from System.Exception.
 */
namespace DbAbstr.Interfaces.Exception
{
    public class EntryNotFoundException : System.Exception
    {
        public EntryNotFoundException(string errorText) : base(errorText)
        {
        }
    }
}
