/*
 * Specializes the generic location finder base for the Fss department: it types the base on the
 * Fss table repository and the FssTable entity, and reports DepartmentType.Fss as the type it
 * serves.
 */
using Db.Interfaces.Entities.MainDb.Fss;
using Db.Interfaces.MainDb.Repo.Fss;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Departments;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.Regulations.Handlers.LocationFinder
{
    internal class FssLocationFinder : LocationFinderBase<IFssTableRepo, FssTable>
    {
        /// <inheritdoc />
        public FssLocationFinder(IFssTableRepo statRepo) : base(statRepo)
        {
        }

        public override DepartmentType SupportDepartmentType => DepartmentType.Fss;
    }
}
