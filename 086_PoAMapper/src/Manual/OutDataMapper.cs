/*
 * Projects internal power-of-attorney records onto response declarations. Each party is reduced to
 * its names, company name, INN and type, and the expiry state is collapsed into one status value.
 */
using System.Collections.Generic;
using System.Linq;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Mapper;
using PoA.Interface.Models;
using Router.PoA.Models.Enums;
using Router.PoA.Models.Response.Sup;


namespace PoA.Mapper.Manual
{
    public class OutDataMapper : IOutDataMapper
    {
        /// <summary>
        /// A null or empty input gives a new empty list, never null.
        /// </summary>
        public List<PoADeclaration> Map(List<IPoADocInfo> input)
        {
            return input is {Count: > 0} ? input.Select(Map).ToList() : new List<PoADeclaration>();
        }

        public PoADeclaration Map(IPoADocInfo input)
        {
            var poADeclaration = new PoADeclaration
            {
                Id = input.Id,
                Number = input.Number,
                From = Map(input.From),
                To = Map(input.To),
                Status = PrepareStatus(input)
            };

            // Dates are copied only when present; otherwise the declaration keeps its default
            // values.
            if (input.ExpireDate != null)
                poADeclaration.ExpireDate = input.ExpireDate.Value;

            if (input.BeginDate != null)
                poADeclaration.BeginDate = input.BeginDate.Value;

            return poADeclaration;
        }

        /// <summary>
        /// A null party maps to null. A non-null party must have a non-null ResponsiblePerson,
        /// because it is dereferenced without a check.
        /// </summary>
        private TrustedPartsDeclaration Map(ITrustedPartDescription input)
        {
            if (input == null)
                return null;

            return new TrustedPartsDeclaration
            {
                LastName = input.ResponsiblePerson.LastName,
                CompanyName = input.OrgName,
                Inn = input.OrgInn,
                Name = input.ResponsiblePerson.Name,
                OrgType = input.OrgType,
                Patronymic = input.ResponsiblePerson.Patronymic
            };
        }

        /// <summary>
        /// Electronic documents are always Valid, whatever their ExpiredType. For paper documents
        /// only DateExpired and Revoked change the status; any other value gives Valid.
        /// </summary>
        private PoACommonStatus PrepareStatus(IPoADocInfo poADocInfo)
        {
            if (!poADocInfo.IsElectron)
            {
                if (poADocInfo.ExpiredType == PoAExpiredType.DateExpired)
                    return PoACommonStatus.DateExpired;
                if (poADocInfo.ExpiredType == PoAExpiredType.Revoked)
                    return PoACommonStatus.Revoked;
            }
            return PoACommonStatus.Valid;

        }
    }
}
