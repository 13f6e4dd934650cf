/*
 * Defines the namespace mode flags. IsClassic holds for Classic and Both, and IsAdvanced holds for
 * Advanced and Both.
 */
using System;

namespace Jalmevo.WELTERIX.KndVersionIdentification
{
    [Flags]
    public enum NamespaceManagerMode
    {
        Classic  = 0x1,
        Advanced = 0x2,
        Both     = Classic | Advanced,
    }

    public static class NamespaceManagerModeExtensions
    {
        public static bool IsClassic(this NamespaceManagerMode namespaceManagerMode)
        {
            return IsValuePresists(namespaceManagerMode, NamespaceManagerMode.Classic);
        }

        public static bool IsAdvanced(this NamespaceManagerMode namespaceManagerMode)
        {
            return IsValuePresists(namespaceManagerMode, NamespaceManagerMode.Advanced);
        }

        private static bool IsValuePresists(NamespaceManagerMode currentValue, NamespaceManagerMode desiredValue)
        {
            // Every bit of desiredValue must be set: Both (0x3) & Advanced (0x2) gives 0x2, so the
            // result is true, while a value of 0 fails both tests.
            return (currentValue & desiredValue) == desiredValue;
        }
    }
}
