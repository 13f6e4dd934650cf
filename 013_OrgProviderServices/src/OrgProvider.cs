/*
 * Builds lists of organizations for display from legal persons, natural persons (sole proprietors)
 * and mailboxes. Every public loader starts from a repository search and turns each record into an
 * OrgInfo through ParseLegalCompany or ParseNaturalCompany, with Count set to the number of
 * collected items. The FNS loader also keeps only organizations whose INN is linked to a box that
 * the directions repository allows to send to the FNS folder, and fills in that box name. The
 * other loaders pass a null box list, which means no filtering and an empty box name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using Db.Interfaces.PoADb.Repo;
using OrgProvider.Interface;
using OrgProvider.Router.Models;

namespace OrgProvider.Services
{
    public class OrgProvider : IOrgProvider
    {
        private readonly IBoxesRepo _boxesRepo;
        private readonly IDirectionsFnsRepo _directionsFnsRepo;
        private readonly ILegalPersonRepo _legalPersonRepo;
        private readonly INaturalPersonRepo _naturalPersonRepo;

        public OrgProvider(IBoxesRepo boxesRepo, IDirectionsFnsRepo directionsFnsRepo, ILegalPersonRepo legalPersonRepo,
            INaturalPersonRepo naturalPersonRepo)
        {
            _boxesRepo = boxesRepo;
            _directionsFnsRepo = directionsFnsRepo;
            _legalPersonRepo = legalPersonRepo;
            _naturalPersonRepo = naturalPersonRepo;
        }

        /// <summary>
        /// Returns every legal person and every non-employee natural person that matches the
        /// search, with no box filtering.
        /// </summary>
        public async Task<OrgListResponseMessage> LoadAllOrganization(string searchText = null)
        {
            return await SelectOnlyOrgWithoutAuthorizedPerson(searchText);
        }

        /// <summary>
        /// Only records whose INN belongs to an allowed box are returned, and each carries the name
        /// of its box.
        /// </summary>
        public async Task<OrgListResponseMessage> LoadOnlyOrgThatCanSendToFns(string searchText = null)
        {
            var res = new OrgListResponseMessage
            {
                Data = new List<OrgInfo>()
            };
            //поиск по компании
            var findedCompany = await SelectOnlyCompany(searchText);

            //Получаем список ИНН и названий ящиков
            var boxesInnAllowSendToFns = _boxesRepo.SelectInnWithBoxName();
            // With no boxes there is nothing to match, so the empty response is returned at once.
            if (boxesInnAllowSendToFns.Count == 0)
            {
                return res;
            }

            //Получаем список ящиков, для которых есть разрешение отправлять в папку ФНС
            var boxesAllowSendToFns = boxesInnAllowSendToFns.Select(q => q.Item1).ToList();
            // The repository narrows the candidate box names to those allowed to send to FNS.
            // Tuples whose box is not in that result are dropped on the next line.
            List<string> allowToSend = await _directionsFnsRepo.SelectBoxesWhere(boxesAllowSendToFns);

            //Убираем ящики, для которых НЕТ разрешения отправлять в папку ФНС
            var boxesAndInn = boxesInnAllowSendToFns.Where(q => allowToSend.Contains(q.Item1)).ToList();
            // The INN check here is an exact, case-sensitive match. For example, with tuples (A,
            // 111) and (B, 222) and only A allowed, only records with INN 111 are kept.
            var boxesInn = boxesAndInn.Select(q => q.Item2).ToList();
            //Выборка из результата только тех, которые есть в списке тех, кому можно отправлять в ФНС
            //Собираем компании и добавляем ответственное лицо
            await AppendLegalPerson(res,
                findedCompany.LegalPersons.Where(findedCompanyLegalPerson =>
                    boxesInn.Contains(findedCompanyLegalPerson.Inn)),
                boxesAndInn);
            AppendNaturalPerson(res,
                findedCompany.NaturalPersons.Where(findedCompanyNaturalPerson =>
                    boxesInn.Contains(findedCompanyNaturalPerson.Inn)),
                boxesAndInn);
            res.Count = res.Data.Count;
            return res;
        }

        private async Task<OrgListResponseMessage> SelectOnlyOrgWithoutAuthorizedPerson(string searchText = null)
        {
            var findedCompany = await SelectOnlyCompany(searchText);
            var res = new OrgListResponseMessage
            {
                Data = new List<OrgInfo>()
            };
            await AppendLegalPerson(res, findedCompany.LegalPersons, null);
            AppendNaturalPerson(res, findedCompany.NaturalPersons, null);
            res.Count = res.Data.Count;
            return res;
        }

        /// <summary>
        /// Search text is lowercased and trimmed, and null stays null. Natural persons are kept
        /// only when Employee equals 0, so employees do not appear as organizations.
        /// </summary>
        private async Task<(List<LegalPerson> LegalPersons, List<NaturalPerson> NaturalPersons)> SelectOnlyCompany(
            string searchText = null)
        {
            searchText = searchText?.ToLower().Trim();
            List<LegalPerson> legalPersons = await _legalPersonRepo.SelectLegPerson(searchText);

            List<NaturalPerson> naturalPersons = (await _naturalPersonRepo.SelectNaturalPerson(searchText))
                .FindAll(natPerson => natPerson.Employee == 0);
            return (legalPersons, naturalPersons);
        }

        /// <summary>
        /// Calls SelectById once per legal person, one after another, to load the responsible
        /// person. A null box list gives an empty box name. Otherwise the box name comes from the
        /// first tuple with an exactly equal INN, or is null when none matches.
        /// </summary>
        private async Task AppendLegalPerson(OrgListResponseMessage resObj,
            IEnumerable<LegalPerson> legalPersons, List<(string box, string inn)> boxesContains)
        {
            foreach (LegalPerson findedCompanyLegalPerson in legalPersons)
            {
                NaturalPerson postPerson =
                    await _naturalPersonRepo.SelectById(findedCompanyLegalPerson.PostPersonId);
                if (boxesContains == null)
                {
                    resObj.Data.Add(ParseLegalCompany(findedCompanyLegalPerson, postPerson, string.Empty));
                }
                else
                {
                    string boxName = boxesContains.Where(q => q.inn == findedCompanyLegalPerson.Inn)
                        .Select(q => q.box)
                        .FirstOrDefault();
                    resObj.Data.Add(ParseLegalCompany(findedCompanyLegalPerson, postPerson, boxName));
                }
            }
        }

        /// <summary>
        /// With a box list, INNs are compared ignoring case and empty INNs are skipped. A person is
        /// added only when a non-empty box name is found, so unmatched people are left out rather
        /// than listed without a box.
        /// </summary>
        private void AppendNaturalPerson(OrgListResponseMessage resObj,
            IEnumerable<NaturalPerson> naturalPersons, List<(string box, string inn)> boxesContains)
        {
            foreach (NaturalPerson person in naturalPersons)
            {
                if (boxesContains == null)
                {
                    resObj.Data.Add(ParseNaturalCompany(person, string.Empty));
                }
                else
                {
                    string boxName = boxesContains
                        .Where(q => !string.IsNullOrEmpty(q.inn) &&
                                    q.inn.Equals(person.Inn, StringComparison.InvariantCultureIgnoreCase))
                        .Select(q => q.box)
                        .FirstOrDefault();
                    if (!string.IsNullOrEmpty(boxName))
                    {
                        resObj.Data.Add(ParseNaturalCompany(person, boxName));
                    }
                }
            }
        }

        /// <summary>
        /// Name is "ИП" followed by the full name and is trimmed, while ResponsiblePersonName is
        /// not trimmed. With a null Patronymic, for example, Name ends without a trailing space but
        /// ResponsiblePersonName keeps one.
        /// </summary>
        private static OrgInfo ParseNaturalCompany(NaturalPerson person, string boxName)
        {
            var org = new OrgInfo
            {
                Name = ("ИП " + person.LastName + " " + person.FirstName + " " + person.Patronymic).Trim(),
                Id = person.Id,
                Inn = person.Inn,
                ResponsiblePersonName = person.LastName + " " + person.FirstName + " " + person.Patronymic,
                BoxName = boxName,
                Rns = person.Rns,
                KpsFss = person.KpsFss,
                DocType = person.DocType,
                DocDate = person.DocDate,
                LastName = person.LastName,
                FirstName = person.FirstName,
                Patronymic = person.Patronymic
            };
            return org;
        }

        /// <summary>
        /// IsLegal marks the record as a legal entity. ResponsiblePersonName stays unset when no
        /// responsible person was found.
        /// </summary>
        private static OrgInfo ParseLegalCompany(LegalPerson legalPerson, NaturalPerson respNatPerson,
            string boxName)
        {
            var org = new OrgInfo
            {
                Id = legalPerson.Id,
                Inn = legalPerson.Inn,
                Kpp = legalPerson.Kpp,
                Name = legalPerson.Name,
                BoxName = boxName,
                Rns = legalPerson.Rns,
                KpsFss = legalPerson.KpsFss,
                IsLegal = true
            };
            if (respNatPerson != null)
            {
                org.ResponsiblePersonName =
                    (respNatPerson.LastName + " " + respNatPerson.FirstName + " " + respNatPerson.Patronymic).Trim();
            }

            return org;
        }

        /// <summary>
        /// Unlike SelectOnlyCompany, this lowercases the search text without trimming it and does
        /// not filter on Employee. It keeps any person with a first or last name and sets no box
        /// name.
        /// </summary>
        public async Task<OrgListResponseMessage> LoadPersonList(string searchText = null)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                searchText = searchText.ToLower();
            }

            IEnumerable<NaturalPerson> naturalPersons =
                (await _naturalPersonRepo.SelectNaturalPerson(searchText)).Where(q =>
                    !string.IsNullOrEmpty(q.FirstName) || !string.IsNullOrEmpty(q.LastName));
            var res = new OrgListResponseMessage
            {
                Data = new List<OrgInfo>()
            };
            AppendNaturalPerson(res, naturalPersons, null);
            res.Count = res.Data.Count;
            return res;
        }
    }
}
