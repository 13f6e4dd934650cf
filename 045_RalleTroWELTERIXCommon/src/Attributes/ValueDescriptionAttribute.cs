using System;

namespace RalleTro.WELTERIX.Common.Attributes
{
    /// <summary>
    /// The name under which an enum value is known outside the code, e.g. the template or image file it stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ValueDescriptionAttribute : Attribute
    {
        public ValueDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }
}
