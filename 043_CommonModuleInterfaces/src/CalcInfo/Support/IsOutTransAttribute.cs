/*
 * Attribute that can mark any target with an outgoing-transaction flag; the flag is true when no
 * argument is given.
 */
using System;

namespace CommonModule.Interfaces.CalcInfo.Support
{
    [AttributeUsage(AttributeTargets.All)]
    public class IsOutTransAttribute : Attribute
    {   
        public IsOutTransAttribute(bool isOut = true)
        {
            IsOutTrans = isOut;
        }

        public bool IsOutTrans { get; }
    }
    
    
}
