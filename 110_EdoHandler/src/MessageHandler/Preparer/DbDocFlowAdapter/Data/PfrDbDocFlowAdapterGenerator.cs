/*
 * Builds the database doc-flow adapter record for the Pfr department, with the group fixed to Efs1
 * and Rns taken from the SocFundDirectionInfo direction.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.Regulations.Enums.Departments.SocFund;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using EdoHandler.Regulations.Models.DirectionsInfo;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Preparer.DbDocFlowAdapter.Data
{
    internal class PfrDbDocFlowAdapterGenerator : IDbDepDocFlowAdapterDataGeneratorDep
    {
        public object Generate(IContainer container, Dictionary mainDocDict, DirectionInfo directionInfo)
        {
            // This is a direct cast, so a ConcreteDirection of another type throws
            // InvalidCastException instead of the NotSupportedException raised by the other
            // department generators.
            var info = (SocFundDirectionInfo)directionInfo.ConcreteDirection;
            return new SocFundDocFlowAdapterData
            {
                Group = SocFundGroups.Efs1,
                Rns = info.Rns
            };
        }

        public DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Pfr;
    }
}
