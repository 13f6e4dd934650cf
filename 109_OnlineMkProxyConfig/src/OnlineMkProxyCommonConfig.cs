/*
 * Aggregates the proxy's configuration sections, each held behind an interface-typed settable
 * property. ToString lists every section through the reflection helper, and that helper calls each
 * section's own ToString, so nested values appear inside the brackets.
 */
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Config.Interfaces.PartSett;
using OnlineMkProxy.Config.PartSett;

namespace OnlineMkProxy.Config
{
    public class OnlineMkProxyCommonConfig : IOnlineMkProxyCommonConfig
    {
        public IOnlineMkConnectionSettings OnlineMkConnectionSettings { get; set; }
        public IMitaTroSettings MitaTroSettings { get; set; }
        public ICacheConfig CacheConfig { get; set; }
        public IInitiatorSettings InitiatorInfo { get; set; }
        public ICommonStatConfig CommonStatConfig { get; set; }
        public IProxySettings ProxySettings { get; set; }

        /// <summary>
        /// Leaves every section null, and a null section prints as empty text in ToString.
        /// </summary>
        public OnlineMkProxyCommonConfig()
        {
            
        }

        public OnlineMkProxyCommonConfig(string testQueueName)
        {
            OnlineMkConnectionSettings = new OnlineMkConnectionSettings(testQueueName);
        }
        public override string ToString()
        {

            return this.GetAllMembersInString();
        }
    }
}
