/*
 * Defines an enum-like class over BaseEnum with int values that adds a user-visible name, plus
 * RpnGroups, which declares two static instances, Report with 1 and Request with 2.
 */
using ZalneTro.Abstractions.Abstract;

namespace WebModuleSystem.UnitTests.Enums
{
    public class GroupType : BaseEnum<GroupType, int>
    {
        public GroupType(string mkName, string userVisible, int value) : base(
            mkName, value)
        {
            UserVisibleName = userVisible;
        }

        /// <summary>
        /// Set only through the constructor because of the private setter.
        /// </summary>
        public string UserVisibleName { get; private set; }
    }

    public class RpnGroups : GroupType
    {
        public static readonly RpnGroups Report = new ("report", "Отчёт", 1);
        public static readonly RpnGroups Request = new("request", "Запрос", 2);
        public RpnGroups(string mkName, string userVisible, int value) : base(mkName, userVisible, value)
        {
        }
    }
}
