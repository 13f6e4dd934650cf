/*
 * Holds the statistics settings: a flag and two database strings, left at false and null by the
 * constructor. ToString lists them through the reflection helper.
 */
using OnlineMkProxy.Config.Interfaces.PartSett;

namespace OnlineMkProxy.Config.PartSett
{
    public class CommonStatConfig : ICommonStatConfig
    {
        public bool NeedWorkWithStat { get; set; }
        public string FormatNameOfDb { get; set; }
        public string PathToDb { get; set; }

        
        public override string ToString()
        {
            return this.GetAllMembersInString();
        }

        public CommonStatConfig()
        {
            
        }
    }
}
