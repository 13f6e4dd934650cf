/*
 * Builds the path of a named file in the executing assembly's directory, escaping '#' so the
 * CodeBase URI keeps it.
 */
using System;
using System.IO;
using System.Reflection;

namespace Jalmevo.WELTERIX.KndVersionIdentification
{
    internal class ResourceGetter
    {
        public static string Get(string resourceName)
        {
            var uri = new Uri(Uri.EscapeUriString(Assembly.GetExecutingAssembly().CodeBase).Replace("#", Uri.HexEscape('#')));
            return Path.Combine(Path.GetDirectoryName(uri.LocalPath), resourceName);
        }
    }
}
