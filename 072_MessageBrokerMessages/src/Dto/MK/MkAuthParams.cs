/*
 * Login and password pair implementing IAuthParams for validation requests.
 */
using CommonModule.Interfaces.MK.Support;

namespace MessageBroker.Messages.Dto.MK
{
    public class MkAuthParams : IAuthParams
    {
        public string Login { get; set; }

        public string Password { get; set; }
    }
}
