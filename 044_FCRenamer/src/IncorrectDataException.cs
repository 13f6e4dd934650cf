/*
 * Argument exception whose Cause property holds the same text as its message.
 */
using System;

namespace FCRenamer
{
    public class IncorrectDataException : ArgumentException
    {
        public IncorrectDataException(string CauseArg)
            : base(CauseArg)
        {
            Cause = CauseArg;
        }

        public string Cause { get; set; }
    }
}
