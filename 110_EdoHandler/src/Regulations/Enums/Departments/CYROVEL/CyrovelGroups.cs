/*
 * Defines this department's three group instances as static fields. Each has a machine name, a
 * Russian display name and a value from 1 to 3: reports, letters and mailings.
 */
using EdoHandler.Regulations.Enums.Abstracts;

namespace EdoHandler.Regulations.Enums.Departments.CYROVEL
{
    public class CyrovelGroups : GroupType<CyrovelGroups>
    {
        public CyrovelGroups(string mkName, string userVisible, int value) : base(mkName, userVisible, value)
        {
        }
        
        public static readonly CyrovelGroups Reports = new CyrovelGroups("reports", "Отчёты", 1);
        
        public static readonly CyrovelGroups Letters = new CyrovelGroups("letters", "Письма", 2);
        
        public static readonly CyrovelGroups Mailing = new CyrovelGroups("mailing", "Рассылки", 3);
    }
}
