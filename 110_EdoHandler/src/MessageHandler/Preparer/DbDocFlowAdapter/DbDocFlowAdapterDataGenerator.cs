/*
 * Assembles the DbDocFlowsAdapterData record for one outgoing container. It reads flags from the
 * main document's dictionary, picks a file name according to the doc-flow type, and gets the
 * description from a department-specific creator. It also fills department-specific support data
 * through the generator factory and completes the organisation details from the stored box record.
 * GenerateErrorMessageData builds the same record shape for error cases, with empty strings and a
 * placeholder support object in place of dictionary data.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Preparer.DocumentsProcessor.Unformal;
using EdoHandler.Regulations.Enums.Standard;
using EdoHandler.Regulations.Models.Common;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using Microsoft.Extensions.Logging;
using OnlineMK.Models.Out.Dict;
using System;
using System.Linq;
using System.Threading.Tasks;
using Dictionary = OnlineMK.Models.Out.Dict.Dictionary;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Xml;
using Microsoft.EntityFrameworkCore;

namespace EdoHandler.MessageHandler.Preparer.DbDocFlowAdapter;

internal class DbDocFlowAdapterDataGenerator : UnformalProcessor, IDbDocFlowAdapterDataGenerator
{
    private readonly IBoxesRepo _boxesRepo;
    private readonly IDescriptionCreatorFactory _descriptionCreatorFactory;
    private readonly IDbDocFlowAdapterDataGeneratorFactory _docFlowAdapterDataGeneratorFactory;
    private readonly IUnformalDocFlowTypes _unformalDocFlowTypes;
    private readonly ILogger<DbDocFlowAdapterDataGenerator> _logger;

    public DbDocFlowAdapterDataGenerator(IDbDocFlowAdapterDataGeneratorFactory docFlowAdapterDataGeneratorFactory,
        IBoxesRepo boxesRepo,
        IXmlWithCacheSerializer xmlWithCacheSerializer,
        ILogger<DbDocFlowAdapterDataGenerator> logger,
        ILetterDescriptionCreator letterDescriptionCreator,
        IDescriptionCreatorFactory descriptionCreatorFactory,
        IUnformalDocFlowTypes unformalDocFlowTypes) : base(xmlWithCacheSerializer, letterDescriptionCreator, unformalDocFlowTypes)
    {
        _docFlowAdapterDataGeneratorFactory = docFlowAdapterDataGeneratorFactory;
        _boxesRepo = boxesRepo;
        _logger = logger;
        _descriptionCreatorFactory = descriptionCreatorFactory;
        _unformalDocFlowTypes = unformalDocFlowTypes;
    }


    public async Task<DbDocFlowsAdapterData> Generate(IContainerParams containerParams,
        Dictionary mainDocDict)
    {
        var package = containerParams.Container.Package;

        // Unformal doc flows get an empty file name further down.
        var isUnformalDocFlowType = _unformalDocFlowTypes.IsUnformalDocFlowType(package.DocFlowType);

        // Each flag goes through ValueOrEmptyString, so a missing flag becomes "" rather than null
        // in the record.
        var knd = ValueOrEmptyString(mainDocDict.FirstOrDefaultTx(MkFlagsConst.Knd));
        var formVers = ValueOrEmptyString(mainDocDict.FirstOrDefaultTx(MkFlagsConst.FormatVersion));
        var reportingYear = ValueOrEmptyString(mainDocDict.FirstOrDefaultTx(MkFlagsConst.ReportingYear));
        var reportingRange = ValueOrEmptyString(mainDocDict.FirstOrDefaultTx(MkFlagsConst.ReportPeriod));

        // For a Cyrovel Report flow this replaces whatever was read into reportingRange above. The
        // new value is taken as is, without ValueOrEmptyString.
        if (package.DocFlowType.Equals(ZalneTro.Departments.CYROVEL.DocFlow.DocFlowType.Report))
        {
            // Для Росстата Отчетный период в рамках года будет храниться в поле fc-period-cumulative
            reportingRange = mainDocDict.FirstOrDefaultTx(MkFlagsConst.FcPeriodCumulative);
        }

        // The nested conditional picks the file name. An unformal flow gets "". An FSS
        // notification carrying a NoticeFSS document gets batch number and extension, for example
        // "12" and "xml" give "12.xml". Any other flow gets the dictionary's Name.
        var fileName = isUnformalDocFlowType ? String.Empty : ContainsNoticeFSS(containerParams.Container) 
            ? GetNotificationFileName(mainDocDict) 
            : mainDocDict.Name;

        // Removes every ".gz.enc" occurrence, so "rep.xml.gz.enc" becomes "rep.xml". On an empty
        // name this does nothing.
        if (containerParams.Container.Package.DocFlowType == ZalneTro.Departments.PFR.DocFlow.DocFlowType.ReportEfs)
        {
            fileName = fileName.Replace(".gz.enc", String.Empty);
        }

        // The description creator is chosen by the department of the transaction type. It receives
        // the report-name flag along with the dictionary and all container documents.
        var docFlowDescription = await _descriptionCreatorFactory.GetDescriptionCreator(package.TransactionType.GetDepartmentType()).CreateDescription(package.TransactionType, mainDocDict, containerParams.Container.Documents, mainDocDict.FirstOrDefaultTx(MkFlagsConst.ReportName));
        _logger.LogInformation("Получили описание ДО: " + docFlowDescription);

        // The same department decides which support-data generator the factory returns. The
        // factory throws NotSupportedException if none is registered, which aborts the whole
        // record.
        var dbDocFlowsAdapter = new DbDocFlowsAdapterData
        {
            BoxName = containerParams.BoxName,
            OrgInfo = await GetValidOrgInfo(containerParams.BoxName, mainDocDict),
            Description = docFlowDescription,
            DocFlowId = package.DocFlowId,
            DocFlowType = package.DocFlowType,
            FileName = fileName,
            FormVersion = formVers,
            Knd = knd,
            ReportingRange = reportingRange,
            ReportingYear = reportingYear,
            SupportObject = _docFlowAdapterDataGeneratorFactory.GetGenerator(package.TransactionType.GetDepartmentType()).Generate(containerParams.Container, mainDocDict, containerParams.DirectionInfo),
            SendDate = containerParams.SendDate,
        };
        
        return dbDocFlowsAdapter;
    }


    /// <summary>
    /// Turns both null and "" into "", so the result is never null.
    /// </summary>
    private string ValueOrEmptyString(string? value)
    {
        if (String.IsNullOrEmpty(value)) return String.Empty;
        return value;
    }


    /// <summary>
    /// Returns true only for an FSS Notification flow in which at least one document has the
    /// NoticeFSS type. Every other flow type returns false without looking at the documents.
    /// </summary>
    private bool ContainsNoticeFSS(IContainer container)
    {
        if (container.Package.DocFlowType == ZalneTro.Departments.FSS.DocFlow.DocFlowType.Notification)
        {
            return container.Documents.Select(r => r.DocumentType)
                .Contains(ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType.NoticeFSS);
        }
        return false;
    }

    /// <summary>
    /// A missing flag interpolates as an empty piece, so an absent extension yields "12.".
    /// </summary>
    private string GetNotificationFileName(Dictionary mainDocDict)
    {
        var batchNumber = mainDocDict.FirstOrDefaultTx(MkFlagsConst.BatchNumber);
        var notificationExt = mainDocDict.FirstOrDefaultTx(MkFlagsConst.NotificationExt);

        return $"{batchNumber}.{notificationExt}";
    }

    /// <summary>
    /// Only box name, doc-flow id, type and date carry real values. The department used for the
    /// support object comes from the doc-flow type here, not from a transaction type.
    /// </summary>
    public DbDocFlowsAdapterData GenerateErrorMessageData(IErrorMessageDataParams errorMessageDataParams)
    {
        return new DbDocFlowsAdapterData
        {
            BoxName = errorMessageDataParams.BoxName,
            OrgInfo = new OrgInfo
            {
                Inn = string.Empty,
                Kpp = string.Empty,
                OrgName = string.Empty,
            },
            Description = string.Empty,
            DocFlowId = errorMessageDataParams.DocFlowId,
            DocFlowType = errorMessageDataParams.DocFlowType,
            FileName = string.Empty,
            FormVersion = string.Empty,
            Knd = string.Empty,
            ReportingRange = string.Empty,
            ReportingYear = string.Empty,
            SendDate = errorMessageDataParams.Date,
            SupportObject = GetSupportObject(errorMessageDataParams.DocFlowType),
        };
    }

    /// <summary>
    /// Only Rpn, Cyrovel and Fss get a placeholder. Any other department throws, so error records
    /// cannot be built for them.
    /// </summary>
    private object GetSupportObject(DocFlowType docFlowType)
    {
        // The department checks are mutually exclusive, so their order does not change the result.
        if (docFlowType.GetDepartmentType().Equals(ZalneTro.Departments.DepartmentType.Rpn))
        {
            return new RpnDocFlowAdapterData
            {
                GroupName = string.Empty,
                RpnCode = string.Empty,
            };
        }

        if (docFlowType.GetDepartmentType().Equals(ZalneTro.Departments.DepartmentType.Cyrovel))
        {
            return new CyrovelDocFlowAdapterData
            {
                Group = null,
                Togs = string.Empty,
            };
        }

        if (docFlowType.GetDepartmentType().Equals(ZalneTro.Departments.DepartmentType.Fss))
        {
            return new FssDocFlowAdapterData
            {
                Group = null,
                PersonSnils = string.Empty,
                MainDocumentType = 1,
                Kp = string.Empty,
                Rns = string.Empty,
                SickLeaveAction = SickLeaveActionTypes.None,
                SickLeaveNumber = string.Empty,
            };
        }

        throw new NotSupportedException("Нет поддержки данного метода для ведомства " + docFlowType.Value.BaseType.Name + "!");
    }

    /// <summary>
    /// Dictionary values take precedence. The box record only fills the INN, KPP and organisation
    /// name fields that came back null or empty. For example, a dictionary INN of "" is replaced by
    /// the box's INN, while a non-empty dictionary OrgName is kept.
    /// </summary>
    private async Task<OrgInfo> GetValidOrgInfo(string boxName, Dictionary mainDocDictionary)
    {
        var orgInfo = EdoHandler.MessageHandler.Extension.OrgInfoCreator.OrgInfoExtractor(mainDocDictionary);

        // Looks up the box whose Id equals the box name through EF Core. If there is no such box,
        // the extracted values are returned unchanged, even if they are empty.
        var box = await _boxesRepo.DbSet.FirstOrDefaultAsync(q => q.Id == boxName);
        if (box == null)
            return orgInfo;
        if (String.IsNullOrEmpty(orgInfo.Inn))
            orgInfo.Inn = box.Inn;
        if (String.IsNullOrEmpty(orgInfo.OrgName))
            orgInfo.OrgName = box.OrgName;
        if (String.IsNullOrEmpty(orgInfo.Kpp))
            orgInfo.Kpp = box.Kpp;

        return orgInfo;
    }
}
