using System;
using Common.Interfaces.Enums;

namespace Db.Interfaces.Entities.MainDb.DocFlows
{
    /// <summary>
    /// Fields shared by every department's docflow. Each -&gt; note names the source column a
    /// property is filled from. Several names differ from their columns, for example IsRead comes
    /// from is_red and IsVisible from hide, so map by the note, not by the property name.
    /// </summary>
    public class DocFlowBase
    {
        /// <summary>
        /// Numeric row key. Comments, transactions and responses point to it as IdDocFlow or
        /// DocFlowId. The string DocFlowId below is a separate identifier.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        ///     -> document.id
        /// </summary>
        public string DocFlowId { get; set; }

        /// <summary>
        ///     -> document.id_box
        /// </summary>
        public string BoxName { get; set; }

        /// <summary>
        ///     -> document.id_group
        /// </summary>
        public int? GroupId { get; set; }

        /// <summary>
        ///     -> document.is_red
        /// </summary>
        public bool IsRead { get; set; }

        /// <summary>
        ///     -> document.hide
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        ///     -> document.process_ver
        /// </summary>
        public string ProgressVersion { get; set; }

        /// <summary>
        ///     -> document.process
        /// </summary>
        public string Progress { get; set; }

        /// <summary>
        ///     -> document.doc_name
        /// </summary>
        public string DocFlowName { get; set; }

        /// <summary>
        ///     -> document.doc_arc
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        ///     -> document.doc_form
        /// </summary>
        public string VersForm { get; set; }


        /// <summary>
        ///     -> document.doc_year
        /// </summary>
        public string ReportingYear { get; set; }

        /// <summary>
        ///     -> document.doc_period
        /// </summary>
        public string ReportingRange { get; set; }

        /// <summary>
        ///     -> document.org_name
        /// </summary>
        public string OrgName { get; set; }

        /// <summary>
        ///     -> document.inn
        /// </summary>
        public string Inn { get; set; }

        /// <summary>
        ///     -> document.kpp
        /// </summary>
        public string Kpp { get; set; }

        /// <summary>
        ///     -> document.date
        /// </summary>
        public DateTime SendDate { get; set; }

        /// <summary>
        ///     -> document.confirm_date
        /// </summary>
        public DateTime? ConfirmDate { get; set; }

        /// <summary>
        /// A plain int with no source note, unlike the mapped DocFlowState enum.
        /// </summary>
        public int DocFlowType { get; set; }

        /// <summary>
        ///     -> Состояние из мапа
        /// </summary>
        public DocFlowState DocFlowState { get; set; }

        /// <summary>
        ///     -> document.knd/section
        /// </summary>
        public string DepartmentCode { get; set; }
    }
}
