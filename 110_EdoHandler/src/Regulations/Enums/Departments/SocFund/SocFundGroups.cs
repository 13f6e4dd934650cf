/*
 * Defines a single soc fund group, efs1, which users see as ЕФС-1, with value 1.
 */
using EdoHandler.Regulations.Enums.Abstracts;

namespace EdoHandler.Regulations.Enums.Departments.SocFund
{
    public class SocFundGroups : GroupType<SocFundGroups>
    {
        public SocFundGroups(string mkName, string userVisible, int value) : base(mkName, userVisible, value)
        {
        }
        
        public static readonly SocFundGroups Efs1 = new SocFundGroups("efs1", "ЕФС-1", 1);
    }
}
