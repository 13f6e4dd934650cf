/*
 * Base for named group enumerations. It adds a user-visible display name beside the machine name
 * and integer value that the base enum keeps.
 */
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Enums.Abstracts
{
    public class GroupType<TEnum> : BaseEnum<TEnum, int>
        where TEnum : BaseEnum<TEnum, int>
    {
        public GroupType(string mkName, string userVisible, int value) : base(mkName, value)
        {
            UserVisibleName = userVisible;
        }
        
        public string UserVisibleName { get; private set; }
    }
}
