/*
 * Signals failed or lost authorization with a numeric code: OrgInfoService passes -1 and
 * WebService passes 401.
 */
using System;

namespace DossierLoader.Exceptions
{
    public class LoginFailedException : Exception
    {
        public int Code { get; }

        public LoginFailedException(string text, int code) : base(text)
        {
            Code = code;
        }
    }
}
