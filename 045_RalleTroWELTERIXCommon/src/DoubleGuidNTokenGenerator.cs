/*
 * Produces tokens of 64 lowercase hex characters by joining two fresh GUIDs formatted without
 * hyphens.
 */
using System;
using Jalmevo.Api;

namespace RalleTro.WELTERIX.Common
{
    public class DoubleGuidNTokenGenerator : ITokenGenerator
    {
        public string Generate()
        {
            return Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
        }
    }
}
