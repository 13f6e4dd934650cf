/*
 * Defines four Fss group instances as static fields. Each has a machine name, a Russian display
 * name and a value from 1 to 4: sick leave, reports, notices and requirements.
 */
using EdoHandler.Regulations.Enums.Abstracts;

namespace EdoHandler.Regulations.Enums.Departments.Fss
{
    public class FssGroups : GroupType<FssGroups>
    {
        public FssGroups(string mkName, string userVisible, int value) : base(mkName, userVisible, value)
        {
        }
        
        public static readonly FssGroups SickLeave = new FssGroups("sickLeave", "Больничные", 1);
        
        public static readonly FssGroups Report = new FssGroups("report", "Отчеты", 2);
        
        public static readonly FssGroups Notice = new FssGroups("notice", "Извещения", 3);
        
        public static readonly FssGroups Requirement = new FssGroups("requirement", "Требования", 4);
    }
}
