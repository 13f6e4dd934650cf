/*
 * Shared helpers for direction-info generators. They resolve a box by its name, copy its
 * organisation details into a DirectionInfo, and pick the two sides of a document package
 * depending on whether its transaction is outgoing.
 */
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments
{
    internal class DirectionInfoGeneratorBase
    {
        private readonly IBoxesRepo _boxesRepo;

        public DirectionInfoGeneratorBase(IBoxesRepo boxesRepo)
        {
            _boxesRepo = boxesRepo;
        }

        protected async Task<Boxes> GetBoxByName(string boxName)
        {
            // The box name is matched against the box Id. A missing box throws instead of
            // returning null, so callers can use the result directly.
            var box = await _boxesRepo.GetFirstWhereAsync(q => q.Id == boxName);

            if (box == null)
            {
                throw new System.Exception($"Организация не найдена!");
            }

            return box;
        }

        protected CommonOrgInfo GetOrgInfo(Boxes box)
        {
            return new CommonOrgInfo()
            {
                BoxName = box.Id,
                OrgName = box.OrgName,
                Email = box.Email,
                Inn = box.Inn
            };
        }

        protected void FillAdditionalData(DirectionInfo direction, Boxes box)
        {
            direction.Representative = box.Representative;
            direction.OrgInfo = GetOrgInfo(box);
        }

        /// <summary>
        /// Получить комагента
        /// </summary>
        /// <param name="package">Пакет документов</param>
        protected ISubject GetAbonentSubject(IPackage package)
        {
            // For an outgoing transaction this returns the package sender and GetReceiverSubject
            // returns the receiver. Otherwise the two swap, so the pair never returns the same
            // side.
            return package.TransactionType.IsOut ? package.Sender : package.Receiver;
        }

        /// <summary>
        /// Получить получателя
        /// </summary>
        /// <param name="package">Пакет документов</param>
        protected ISubject GetReceiverSubject(IPackage package)
        {
            return package.TransactionType.IsOut ? package.Receiver : package.Sender;
        }
    }
}
