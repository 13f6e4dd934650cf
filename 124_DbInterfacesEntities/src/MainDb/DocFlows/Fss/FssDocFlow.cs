using System;
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.Entities.MainDb.Response;
using Common.Interfaces.Enums;
using Db.Interfaces.Entities.MainDb.Directions;

namespace Db.Interfaces.Entities.MainDb.DocFlows.Fss
{
    /// <summary>
    /// Файл из всех источников, формат одинаковый у всех
    /// </summary>
    public class FssDocFlow : DocFlowResponseDepartmentBase<FssDocFlow, FssComment, FssTransInfo, FssResponse>
    {
        /// <summary>
        ///     document/rns
        /// </summary>
        public string Rns { get; set; }

        /// <summary>
        ///     ["communication"]documents"][number]["cover"]["u_number"]"
        ///     на самом верху
        /// </summary>
        public string DocumentIdentificate { get; set; }

        /// <summary>
        ///     ["communication"]documents"][number]["cover"]["rasp_serial"]"
        /// </summary>
        public string SickLeaveNumber { get; set; }

        /// <summary>
        ///     document/grup_doc/op/ps
        /// </summary>
        public string PersonSnils { get; set; }

        /// <summary>
        ///     Дата последнего обновления ЭБ
        /// </summary>
        public DateTime LastUpdateDate { get; set; }

        /// <summary>
        ///     document/doc_type
        /// </summary>
        public int SickLeaveAction { get; set; }

        /// <summary>
        ///     document/document_type
        /// </summary>
        public int MainDocumentType { get; set; }

        /// <summary>
        ///     foms/document/hide
        /// </summary>
        public DocFlowVisibleState? DocFlowVisibleState { get; set; }

        /// <summary>
        /// Описание состояния ответа
        /// </summary>
        public string DocFlowStateDescription { get; set; }

        /// <summary>
        /// По данному полю будет происходить корреляция по полному куиду файла
        /// </summary>
        public string GroupGuid { get; set; }

        /// <summary>
        /// New instances start with Folder 10, which stays unless something assigns another value.
        /// Unlike the other department docflows, this type also carries FssResponse Requests and
        /// Responses through DocFlowResponseDepartmentBase. PersonSnils and SickLeaveNumber are the
        /// pair IsSnilsAndSickleaveFilled checks.
        /// </summary>
        public int Folder { get; set; } = 10;
    }
}
