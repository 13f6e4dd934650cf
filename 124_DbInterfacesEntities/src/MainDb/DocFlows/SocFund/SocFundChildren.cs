/*
 * Child line of a SocFundDocFlow, one row per requested detail. It stores KND, section,
 * subsection, reporting period and type as strings, and links back through DocFlowId and a DocFlow
 * navigation.
 */
using System;

namespace Db.Interfaces.Entities.MainDb.DocFlows.SocFund
{
    public class SocFundChildren
    {
        public long Id { get; set; }

        /// <summary>
        /// A long value, unlike the string DocFlowBase.DocFlowId, so it pairs with the parent's
        /// numeric key type.
        /// </summary>
        public long DocFlowId { get; set; }

        public string Name { get; set; }

        /// <summary>
        ///     foms/document/messageattachment/fss_enclosure_inner_conf_assert_request_detail/kndType
        /// </summary>
        public string Knd { get; set; }

        public string Section { get; set; }

        public string Subsection { get; set; }

        /// <summary>
        ///     foms/document/messageattachment/fss_enclosure_inner_conf_assert_request_detail/reportRange
        /// </summary>
        public string ReportRange { get; set; }

        /// <summary>
        ///     foms/document/messageattachment/fss_enclosure_inner_conf_assert_request_detail/reportYear
        /// </summary>
        public string ReportYear { get; set; }

        /// <summary>
        ///     foms/document/messageattachment/fss_enclosure_inner_conf_assert_request_detail/docForAssert[value]
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Stored next to Type, with no source path given for it.
        /// </summary>
        public string TypeDescription { get; set; }

        public SocFundDocFlow DocFlow { get; set; }
    }
}
