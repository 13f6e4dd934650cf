/*
 * Cyrovel doc flow built on DocFlowDepartmentBase. It gets Comments of CyrovelComment and
 * TransInfos of CyrovelTransInfo, and adds Okpo, document number and Okud strings.
 */
using Db.Interfaces.Entities.MainDb.Comments;

namespace Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel
{
    public class CyrovelDocFlow : DocFlowDepartmentBase<CyrovelDocFlow, CyrovelComment, CyrovelTransInfo>
    {
        /// <summary>
        ///     foms/document/okpo
        /// </summary>
        public string Okpo { get; set; }

        /// <summary>
        ///     foms/document/doc-number
        /// </summary>
        public string DocumentIdentificate { get; set; }

        public string Okud { get; set; }
    }
}
