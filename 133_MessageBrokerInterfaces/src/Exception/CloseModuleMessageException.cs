/*
 * Exception subclass that only hands its message text to System.Exception.
 */
namespace MessageBroker.Interfaces.Exception
{
    public class CloseModuleMessageException : System.Exception
    {
        public CloseModuleMessageException(string messages) : base(messages)
        {
        }
    }
}
