/*
 * Social-fund doc flow over DocFlowDepartmentBase. It adds a document number, Rns and a Children
 * collection of SocFundChildren rows.
 */
using Db.Interfaces.Entities.MainDb.Comments;
using System.Collections.Generic;

namespace Db.Interfaces.Entities.MainDb.DocFlows.SocFund
{
    /// <summary>
    /// Children is not virtual, unlike the Comments and TransInfos it gets from the base class. Its
    /// transactions use SocFundTransInfo, which has a nullable State that can differ from the
    /// transaction code.
    /// </summary>
    public class SocFundDocFlow : DocFlowDepartmentBase<SocFundDocFlow, SocFundComment, SocFundTransInfo>
    {
        /// <summary>
        ///     -> document.doc_number
        /// </summary>
        public string DocumentIdentificate { get; set; }

        /// <summary>
        ///     -> document.rns
        /// </summary>
        public string Rns { get; set; }

        /// <summary>
        ///     -> document.messageattachment/fss_conf_assert_request_detail
        /// </summary>
        public ICollection<SocFundChildren> Children { get; set; }
    }
}
