/*
 * Holds proxy login, password and URL strings, all null until assigned. ToString prints each
 * property name with its value through the reflection helper.
 */
using OnlineMkProxy.Config.Interfaces.PartSett;

namespace OnlineMkProxy.Config.PartSett
{
    public class ProxySettings : IProxySettings
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string Url { get; set; }

        public override string ToString()
        {
            return this.GetAllMembersInString();
        }

        public ProxySettings()
        {
            
        }
    }
}
