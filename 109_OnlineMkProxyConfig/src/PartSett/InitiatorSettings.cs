/*
 * Carries the initiator's name and version strings, both null until set. ToString prints them as
 * bracketed name-value pairs through the reflection helper.
 */
using OnlineMkProxy.Config.Interfaces.PartSett;

namespace OnlineMkProxy.Config.PartSett
{
    public class InitiatorSettings : IInitiatorSettings
    {
        public string IntiatorName { get; set; }
        public string InitiatorVerion { get; set; }

        public override string ToString()
        {
            return this.GetAllMembersInString();
        }

        public InitiatorSettings()
        {
            
        }
    }
}
