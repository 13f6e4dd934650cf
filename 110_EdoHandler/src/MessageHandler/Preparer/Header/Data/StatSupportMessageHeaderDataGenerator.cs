/*
 * Builds the support-message header data for the Cyrovel department. Packages whose doc flow type
 * is not Report are treated as unformal. Only transaction code 1 gets a file name and message
 * type, and of those only formal reports also get a form name taken from the document dictionary.
 */
using System;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Header.Data;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.Regulations.Extensions;
using EdoHandler.Regulations.JetBrains.Annotations;
using EdoHandler.Regulations.Models.HeaderGenerator.Department;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments;
using CYROVEL = ZalneTro.Departments.CYROVEL;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.MessageHandler.Preparer.Header.Data
{
    [UsedImplicitly]
    internal class StatSupportMessageHeaderDataGenerator : ISupportMessageHeaderDataGenerator
    {
        public DepartmentType SupportDepartType => DepartmentType.Cyrovel;

        public object GenData(IHeaderData headerData)
        {
            // Any doc flow type other than Report counts as unformal.
            var isStatUnformal = headerData.Container.Package.DocFlowType != CYROVEL.DocFlow.DocFlowType.Report;

            var statSupportMessageHeaderData = new StatSupportMessageHeaderData
            {
                PluginName = "Статистика",
                IsStatUnformal = isStatUnformal,
                MessageId = headerData.Container.Package.DocFlowId,
                TransactionCode = headerData.Container.Package.TransactionType.GetCode()
            };

            // For other transaction codes, FileName, MsgType and FormName are left unset.
            if (headerData.Container.Package.TransactionType.GetCode() == 1)
            {
                // Formal reports use the name of the first document, so the container needs at
                // least one document; unformal ones use the container name.
                statSupportMessageHeaderData.FileName = !isStatUnformal
                    ? headerData.Container.Documents[0].GetDocumentName()
                    : headerData.Container.ContainerName;
                statSupportMessageHeaderData.MsgType = !isStatUnformal
                    ? "STAT"
                    : "stat-unformal";

                if (!isStatUnformal)
                {
                    // Trim strips leading and trailing spaces and parentheses in any order, so "
                    // (Form 1) " becomes "Form 1", while inner characters stay.
                    statSupportMessageHeaderData.FormName = headerData.MainDocDictionary
                        .FirstOrDefaultTx(MkFlagsConst.ReportName).Trim(' ','(', ')');
                }
            }
            return statSupportMessageHeaderData;
        }
    }
}
