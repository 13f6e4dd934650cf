/*
 * Defines three RPN group instances as static fields with machine names, Russian display names and
 * values 1 to 3: report, request and letters.
 */
using EdoHandler.Regulations.Enums.Abstracts;

namespace EdoHandler.Regulations.Enums.Departments.RPN
{
    public class RpnGroups : GroupType<RpnGroups>
    {
        public RpnGroups(string mkName, string userVisible, int value) : base(mkName, userVisible, value)
        {
        }
        
        public static readonly RpnGroups Report = new RpnGroups("report", "Отчёт", 1);
        
        public static readonly RpnGroups Request = new RpnGroups("request", "Запрос", 2);
        
        public static readonly RpnGroups Letters = new RpnGroups("letters", "Письма", 3);
    }
}
