/*
 * Thrown for forms the rule metadata rejects; Cause repeats the exception message.
 */
using System;

namespace FCRenamer
{
    public class FormNotSupportedException : Exception
    {
        public FormNotSupportedException(string CauseArg)
            : base(CauseArg)
        {
            Cause = CauseArg;
        }

        public string Cause { get; set; }
    }
}
