/*
 * Registers a Cyrovel-specific adapter with DbDocFlowAdapterBase. It names the department it
 * serves and the support-object type it accepts. It also turns generic adapter data plus Cyrovel
 * data into a new CyrovelDocFlow record. The repository, logger and progress factory are passed to
 * the base class unchanged.
 */
using System;
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using EdoHandler.Regulations.Handlers.DbDocFlowsAdapter.Base;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using DepartmentTypes = ZalneTro.Departments.DepartmentType;
using DocFlowState = Common.Interfaces.Enums.DocFlowState;

namespace EdoHandler.Regulations.Handlers.DbDocFlowsAdapter
{
    /// <summary>
    /// Adds no state of its own; all behaviour comes from the base class plus the overrides below.
    /// </summary>
    internal class CyrovelDbDocFlowAdapter : DbDocFlowAdapterBase<CyrovelDocFlow>
    {
        public CyrovelDbDocFlowAdapter(ILogger<CyrovelDbDocFlowAdapter> logger,
            IDocFlowsRepo<CyrovelDocFlow> cyrovelDocFlowsRepo,
            IProgressFactory progressFactory)
            : base(cyrovelDocFlowsRepo, logger, progressFactory)
        {
        }

        public override DepartmentType SupportDepartmentType => DepartmentTypes.Cyrovel;

        protected override Type SupportObjectType => typeof(CyrovelDocFlowAdapterData);

        /// <summary>
        /// The `is` pattern yields false for a null SupportObject as well as for any other type, so
        /// only a CyrovelDocFlowAdapterData instance passes.
        /// </summary>
        protected override bool CheckSupportObject(DbDocFlowsAdapterData data)
        {
            return data.SupportObject is CyrovelDocFlowAdapterData;
        }

        /// <summary>
        /// The object is already checked to be CyrovelDocFlowAdapterData before this is called.
        /// </summary>
        protected override CyrovelDocFlow CreateDocFlowDesc(DbDocFlowsAdapterData docFlowsAdapterData, object supportObject)
        {
            var data = supportObject as CyrovelDocFlowAdapterData;
            // DepartmentCode comes from Togs. Inn, OrgName and Kpp stay null when OrgInfo is null,
            // and GroupId stays null when Group is null. A new record starts unread, hidden, at
            // progress version "1" and in the NotDefined state. Progress uses the base
            // CreateDocFlowProgress, because this class does not override it.
            var descr = new CyrovelDocFlow
            {
                BoxName = docFlowsAdapterData.BoxName,
                DocFlowId = docFlowsAdapterData.DocFlowId,
                DocFlowName = docFlowsAdapterData.Description,
                DocFlowType = docFlowsAdapterData.DocFlowType.Value.Code,
                Filename = docFlowsAdapterData.FileName,
                Inn = docFlowsAdapterData.OrgInfo?.Inn,
                VersForm = docFlowsAdapterData.FormVersion,
                SendDate = docFlowsAdapterData.SendDate,
                DepartmentCode = data.Togs,
                Okpo = data.Okpo,
                Okud = data.Okud,
                ReportingYear = docFlowsAdapterData.ReportingYear,
                ReportingRange = docFlowsAdapterData.ReportingRange,
                Progress = CreateDocFlowProgress(docFlowsAdapterData.DocFlowId, docFlowsAdapterData.DocFlowType),
                OrgName = docFlowsAdapterData.OrgInfo?.OrgName,
                Kpp = docFlowsAdapterData.OrgInfo?.Kpp,
                DocumentIdentificate = docFlowsAdapterData.Knd,
                IsRead = false,
                GroupId = data.Group?.Value,
                IsVisible = false,
                ProgressVersion = 1.ToString(),
                DocFlowState = DocFlowState.NotDefined
            };
            return descr;
        }
    }
}
