/*
 * Orders social-fund child records for display. Any child with a subsection sorts before every
 * child without one. Two children with subsections compare by subsection alone, and the rest
 * compare by section. All string comparisons use the invariant culture and ignore case.
 */
using System;
using System.Collections.Generic;

using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers.Managers.SocFund
{
    internal class ChildComp : IComparer<SocFundChildren>
    {
        public int Compare(SocFundChildren x, SocFundChildren y)
        {
            var xsub = !string.IsNullOrEmpty(x.Subsection);
            var ysub = !string.IsNullOrEmpty(y.Subsection);

            // When both have subsections, their sections are never compared. For example,
            // subsection "2.1" under section "1" still sorts after subsection "1.1".
            if (xsub && ysub)
            {
                return string.Compare(x.Subsection, y.Subsection, StringComparison.InvariantCultureIgnoreCase);
            }

            if (xsub)
            {
                return -1;
            }

            if (ysub)
            {
                return 1;
            }

            // An empty or null subsection on both sides falls through to the section comparison,
            // where a null section sorts before any non-null one.
            return string.Compare(x.Section, y.Section, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
