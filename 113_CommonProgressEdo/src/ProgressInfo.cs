/*
 * Holds the deserialized progress of a document flow: its version, department and flow type, flow
 * id, overall state and per-operation states.
 */
using Common.Interfaces.Enums;
using System;
using System.Collections.Generic;

namespace Common.ProgressEdo
{
    public class ProgressInfo
    {
        /// <summary>
        /// Newtonsoft binds these JSON names, and fields missing from the JSON stay 0 or null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("version")]
        public int Version { get; set; }

        /// <summary>
        /// Тип 
        /// </summary>
        [Newtonsoft.Json.JsonProperty("departmentType")]
        public string DepartmentType { get; set; }
        [Newtonsoft.Json.JsonProperty("docFlowType")]
        public int DocFlowType { get; set; }
        /// <summary>
        /// Идентификатор системы Документооборот
        /// </summary>
        [Newtonsoft.Json.JsonProperty("docFlowId")]
        public string DocFlowId { get; set; }
        /// <summary>
        /// Newtonsoft also reads the nested TransState items, matching JSON keys to their property
        /// names.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("docFlowCommonState")]
        public DocFlowState DocFlowCommonState { get; set; }

        /// <summary>
        /// Прогресса
        /// </summary>
        [Newtonsoft.Json.JsonProperty("transStates")]
        public List<TransState> TransStates { get; set; }
    }
}
