/*
 * Builds the database doc-flow adapter record for the Cyrovel department from a message container,
 * the main document's key/value dictionary and the routing direction. Generate reads the package
 * doc flow type to choose between letter and report handling, requires a StatDirection, and fills
 * group, TOGS, OKPO and OKUD. The group comes from a different source: DetectGroupType resolves
 * the dictionary's DoccircType value against the lookup table built in the constructor.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.Regulations.Enums.Departments.CYROVEL;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using EdoHandler.Regulations.Models.DirectionsInfo;
using OnlineMK.Models.Out.Dict;
using System;
using System.Collections.Generic;
using System.Linq;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using CyrovelDocFlowDefinition = ZalneTro.Departments.CYROVEL.DocFlow;

namespace EdoHandler.MessageHandler.Preparer.DbDocFlowAdapter.Data
{
    internal class CyrovelDbDocFlowAdapterGenerator : IDbDepDocFlowAdapterDataGeneratorDep
    {
        /// <summary>
        /// Maps each Cyrovel doc flow type to its storage group. Both letter types share Letters,
        /// and any type missing from this table is treated as Reports.
        /// </summary>
        private readonly IDictionary<DocFlowType, CyrovelGroups> _groupsByDocFlow;

        public DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Cyrovel;

        public CyrovelDbDocFlowAdapterGenerator()
        {
            _groupsByDocFlow = new Dictionary<DocFlowType, CyrovelGroups>
            {
                {CyrovelDocFlowDefinition.DocFlowType.Report, CyrovelGroups.Reports},
                {CyrovelDocFlowDefinition.DocFlowType.LetterAgencyFSGS, CyrovelGroups.Letters},
                {CyrovelDocFlowDefinition.DocFlowType.LetterRespondent, CyrovelGroups.Letters},
                {CyrovelDocFlowDefinition.DocFlowType.Mailing, CyrovelGroups.Mailing},
            };
        }

        public object Generate(IContainer container, Dictionary mainDocDict, DirectionInfo directionInfo)
        {
            // Every doc flow type other than Report counts as a letter here, Mailing included.
            // This decides where OKPO comes from and whether OKUD is kept.
            var isLetter = !container.Package.DocFlowType.Equals(CyrovelDocFlowDefinition.DocFlowType.Report);
            var cyrovelDirection = CastRequestObjectToDepartmentDepend(directionInfo);
            var okud = mainDocDict.FirstOrDefaultTx(MkFlagsConst.Okud);
            return new CyrovelDocFlowAdapterData
            {
                Group = DetectGroupType(mainDocDict.FirstOrDefaultTx(MkFlagsConst.DoccircType)),
                Togs = cyrovelDirection.TogsInfos.FirstOrDefault()?.Togs ?? string.Empty,
                Okpo = isLetter ? cyrovelDirection.Okpo : mainDocDict.FirstOrDefaultTx(MkFlagsConst.Okpo),
                Okud = !string.IsNullOrEmpty(okud) && !isLetter ? okud : string.Empty
            };
        }

        private CyrovelGroups DetectGroupType(string docFlowTypeInStr)
        {
            // int.Parse throws on a non-numeric DoccircType value. Only a number that is not a
            // known Cyrovel doc flow type falls back to Reports, as does a known type with no
            // entry in _groupsByDocFlow.
            if (!RegulationsEnum<DocFlowType, DepartmentType>.TryGetFromIntValue(int.Parse(docFlowTypeInStr), SupportDepartmentType,
                out var docFlowType))
                return CyrovelGroups.Reports;


            if (!_groupsByDocFlow.TryGetValue(docFlowType, out var group))
                return CyrovelGroups.Reports;

            return group;
        }

        private static StatDirection CastRequestObjectToDepartmentDepend(DirectionInfo info)
        {
            // A null or differently typed ConcreteDirection fails the pattern match and throws
            // NotSupportedException.
            if (info.ConcreteDirection is not StatDirection depInfo)
            {
                throw new NotSupportedException(string.Format($"Неподдерживаемый тип данных для {typeof(CyrovelDbDocFlowAdapterGenerator)}, ожидался {typeof(StatDirection)}"));
            }

            return depInfo;
        }
    }
}
