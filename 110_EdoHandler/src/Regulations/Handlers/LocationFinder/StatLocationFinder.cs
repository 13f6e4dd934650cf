using Db.Interfaces.Entities.MainDb.OldStat;
using Db.Interfaces.MainDb.Repo.OldStat;
using ZalneTro;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.LocationFinder
{
    /// <summary>
    /// Cyrovel doc flows are looked up in the old Stat table through the base class's substring
    /// match on DocFlowId.
    /// </summary>
    internal class StatLocationFinder : LocationFinderBase<IStatRepo, Stat>
    {
        public StatLocationFinder(IStatRepo statRepo) : base(statRepo)
        {
        }

        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Cyrovel;
    }
}
