/*
 * Builds the database record for a new RPN document flow from the shared adapter data plus an
 * RpnDocFlowAdapterData support object. It does this on top of DbDocFlowAdapterBase, which
 * receives the RPN repository, logger and progress factory. CheckSupportObject accepts only data
 * whose support object is RpnDocFlowAdapterData, and CreateDocFlowDesc then maps the fields.
 * GetFileName and GetGroupId supply the two values that depend on whether the flow is an RPN
 * letter. Every new record starts unread, hidden, at progress version 1 and in the Processing
 * state.
 */
using System;
using Common.Interfaces.Enums;
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using EdoHandler.Regulations.Enums.Departments.RPN;
using EdoHandler.Regulations.Handlers.DbDocFlowsAdapter.Base;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using Microsoft.Extensions.Logging;
using Abstract = ZalneTro.Abstractions.Abstract;
using DocFlowType = ZalneTro.Departments.RPN.DocFlow.DocFlowType;

namespace EdoHandler.Regulations.Handlers.DbDocFlowsAdapter
{
    /// <summary>
    /// Адаптер документов для работы с РПН.
    /// </summary>
    internal class RpnDbDocFlowAdapter : DbDocFlowAdapterBase<RpnDocFlow>
    {
        /// <summary>
        /// .ctor.
        /// </summary>
        /// <param name="rpnDocFlowsRepo">Репозиторий с документами РПН.</param>
        /// <param name="logger">Сервис логирования.</param>
        /// <param name="progressFactory">Фабрик по работе с прогрессом.</param>
        public RpnDbDocFlowAdapter(IDocFlowsRepo<RpnDocFlow> rpnDocFlowsRepo, 
            ILogger<RpnDbDocFlowAdapter> logger,
            IProgressFactory progressFactory) 
            : base(rpnDocFlowsRepo, logger, progressFactory)
        {
        }

        /// <inheritdoc />
        public override Abstract.DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Rpn;

        /// <inheritdoc />
        protected override Type SupportObjectType => typeof(RpnDocFlowAdapterData);

        /// <inheritdoc />
        protected override bool CheckSupportObject(DbDocFlowsAdapterData data)
        {
            // A null support object fails this test, as does an object of any other type.
            return data.SupportObject is RpnDocFlowAdapterData;
        }
        
        /// <inheritdoc />
        protected override RpnDocFlow CreateDocFlowDesc(DbDocFlowsAdapterData docFlowsAdapterData, object supportObject)
        {
            // rpnFlowData is read below without a null check, so the support object must be the
            // type CheckSupportObject accepts; otherwise reading RpnCode throws.
            var rpnFlowData = supportObject as RpnDocFlowAdapterData;

            // DocFlowType.Value is read unguarded, so the flow type must be set, while a missing
            // OrgInfo leaves Inn, OrgName and Kpp null rather than failing. The department code
            // comes from the support object, not from the shared data.
            var defaultFlow = new RpnDocFlow
            {
                BoxName = docFlowsAdapterData.BoxName,
                DocFlowId = docFlowsAdapterData.DocFlowId,
                DocFlowName = docFlowsAdapterData.Description,
                DocFlowType = docFlowsAdapterData.DocFlowType.Value.Code,
                Filename = GetFileName(docFlowsAdapterData.FileName, docFlowsAdapterData.DocFlowType),
                Inn = docFlowsAdapterData.OrgInfo?.Inn,
                VersForm = docFlowsAdapterData.FormVersion,
                SendDate = docFlowsAdapterData.SendDate,
                DepartmentCode = rpnFlowData.RpnCode,
                ReportingYear = docFlowsAdapterData.ReportingYear,
                ReportingRange = docFlowsAdapterData.ReportingRange,
                Progress = CreateDocFlowProgress(docFlowsAdapterData.DocFlowId, docFlowsAdapterData.DocFlowType),
                OrgName = docFlowsAdapterData.OrgInfo?.OrgName,
                Kpp = docFlowsAdapterData.OrgInfo?.Kpp,
                Knd = docFlowsAdapterData.Knd,
                IsRead = false,
                GroupId = GetGroupId(rpnFlowData.GroupName, docFlowsAdapterData.DocFlowType),
                IsVisible = false,
                ProgressVersion = 1.ToString(),
                DocFlowState = DocFlowState.Processing
            };

            return defaultFlow;
        }

        /// <summary>
        /// Метод для получения Id самой группы документов.
        /// </summary>
        /// <param name="groupName">Имя группы.</param>
        /// <param name="docFlowType">Тип документа.</param>
        /// <returns>Id группы докуммета.</returns>
        private int? GetGroupId(string groupName, Abstract.DocFlowType docFlowType)
        {
            try
            {
                // A letter with no group name goes to the Letters group; a letter that does carry
                // a name still goes through the name lookup below.
                if (string.IsNullOrEmpty(groupName) && docFlowType.Equals(DocFlowType.LetterRpn))
                {
                    return RpnGroups.Letters.Value;
                }

                // Any exception raised here, whether by the lookup or by reading its value, is
                // caught below.
                return RpnGroups.FromName(groupName).Value;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"Ошибка при получении группы с именем [{groupName}]!");
                // default for int? is null, so a failed lookup stores the record without a group
                // instead of aborting its creation.
                return default;
            }
        }

        /// <summary>
        /// Метод для получения имени файла.
        /// </summary>
        /// <param name="fileName">Имя файла.</param>
        /// <param name="docFlowType">Тип файла.</param>
        /// <returns>Имя файла.</returns>
        private string GetFileName(string fileName, Abstract.DocFlowType docFlowType)
        {
            // RPN letters are stored with an empty file name whatever name was passed in; all
            // other types keep the given name, even when it is null.
            if (docFlowType.Equals(DocFlowType.LetterRpn))
            {
                return string.Empty;
            }

            return fileName;
        }
    }
}
