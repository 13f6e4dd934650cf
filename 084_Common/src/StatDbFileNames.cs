/*
 * Supplies a .db file-name format string with one {0} placeholder.
 */
namespace Common
{
    public class StatDbFileNames
    {
        public static string OnlineMkProxyStat { get { return "onlineMkProxyStat_{0}.db"; } }
    }
}
