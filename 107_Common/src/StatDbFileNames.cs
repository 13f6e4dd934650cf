/*
 * Supplies a database file-name pattern; string.Format with 3 gives "onlineMkProxyStat_3.db".
 */
namespace Common {
    public class StatDbFileNames {
        public static string OnlineMkProxyStat => "onlineMkProxyStat_{0}.db";
    }
}
