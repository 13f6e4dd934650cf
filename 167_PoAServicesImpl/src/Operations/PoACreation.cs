/*
 * Builds an in-memory description of a new electronic power of attorney from a NewPoADeclaration.
 * PreparedPoADate resolves the issuing party (From) and the receiving party (To) through GetById,
 * asks _basedOnGenerator for a file name built from the receiver's INN and KPP, and parses the
 * declaration's dates. GetById tries the legal-person repository first, falls back to the
 * natural-person repository, and throws when neither holds the id. Responsible persons come from
 * the natural-person repository through Generate or GenerateResponsiblePersonById. Every
 * person-shaped result shares TryParseDate, Parse and FormatSnils for dates, identity documents
 * and SNILS formatting.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb.Repo;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Models;
using PoA.Interface.Operations;
using PoA.Mapper.Models.Impl;
using IdentityDoc = PoA.Mapper.Models.Impl.IdentityDoc;
using Router.PoA.Models.Request;

namespace PoA.Services.Impl.Operations
{
    public class PoACreation : IPoACreation
    {
        private readonly IBasedOnGenerator _basedOnGenerator;
        private readonly ILegalPersonRepo _legalPersonRepo;
        private readonly INaturalPersonRepo _naturalPersonRepo;

        public PoACreation(
            IBasedOnGenerator basedOnGenerator, 
            ILegalPersonRepo legalPersonRepo, 
            INaturalPersonRepo naturalPersonRepo)
        {
            _basedOnGenerator = basedOnGenerator;
            _legalPersonRepo = legalPersonRepo;
            _naturalPersonRepo = naturalPersonRepo;
        }

        /// <summary>
        /// Prepared PoA date
        /// </summary>
        /// <param name="newPoADeclaration">Data</param>
        /// <returns>Result</returns>
        public async Task<IPoADocInfo> PreparedPoADate(NewPoADeclaration newPoADeclaration)
        {
            // To is resolved first because its INN and KPP feed the file name. The declared
            // ResponsiblePerson id only takes effect when To is a legal person, since the
            // natural-person branch of GetById ignores it.
            var to =await GetById(newPoADeclaration.To, newPoADeclaration.ResponsiblePerson);

            // For a natural-person To, GetById never sets OrgKpp, so the generator receives it
            // unset.
            var fileName = _basedOnGenerator.CreateFileName(
                FormatVersion.Dover5_09, to.OrgInn,to.OrgKpp, 
                newPoADeclaration.NumberIFns);
            
            return new PoADocInfo
            {
                IsElectron = true,
                Id = Guid.NewGuid().ToString(),
                Number = newPoADeclaration.Number,
                BeginDate = DateTime.ParseExact(newPoADeclaration.CreatedAt, "dd.MM.yyyy", null),
                ExpireDate = DateTime.ParseExact(newPoADeclaration.UseBefore, "dd.MM.yyyy", null),
                TrustDegree = new DegreeOfTrust(),
                From = await GetById(newPoADeclaration.From),
                FileName = fileName,
                To = to,
                CodeIFns = newPoADeclaration.NumberIFns
            };
        }

        /// <summary>
        /// Get by id
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="responsiblePersonId">Responsible person id</param>
        /// <returns>Result</returns>
        /// <exception cref="Exception"></exception>
        private async Task<ITrustedPartDescription> GetById(string id, string responsiblePersonId = null)
        {
            // The id is tried as a legal person first and is treated as a natural person only when
            // no organisation matches. An id present in both repositories therefore resolves to
            // the organisation.
            var org = await _legalPersonRepo.GetFirstWhereId(id);
            if (org != null)
            {
                var trustedPartDescription = new TrustedPartDescription
                {
                    Ogrn = org.Ogrn,
                    OrgInn = org.Inn,
                    OrgKpp = org.Kpp,
                    OrgName = org.Name,
                    OrgType = OrgType.LegalPerson,
                    PostName = org.Post,                   
                    Address = org.Address
                };
                
                // An explicit responsiblePersonId overrides the organisation's PostPersonId, and a
                // null or empty one falls back to it.
                trustedPartDescription.ResponsiblePerson = string.IsNullOrEmpty(responsiblePersonId)
                    ? await Generate(org)
                    : await GenerateResponsiblePersonById(responsiblePersonId);

                return trustedPartDescription;
            }
            var person = await _naturalPersonRepo.SelectById(id);
            if (person == null)
            {
                // When neither repository knows the id, the whole preparation fails with a plain
                // Exception.
                throw new Exception($"Не удалось найти пользователя с id [{id}]");
            }

            return new TrustedPartDescription
            {
                OrgType = OrgType.NaturalPerson,
                Address = person.Address,
                Ogrn = person.OgrnIp,
                OrgInn = person.Inn,
                OrgName = person.LastName + " " + person.FirstName + " " + person.Patronymic,
                ResponsiblePerson = new TrustedResponsiblePerson
                {
                    LastName = person.LastName,
                    Address = person.Address,
                    BirthDate = TryParseDate(person.Birthday),
                    Inn = person.Inn,
                    CitizenShip = person.CitizenIp,
                    IdentityDoc = Parse(person),
                    Patronymic = person.Patronymic,
                    OgrnIp = person.OgrnIp,
                    Name = person.FirstName,
                    Snils = FormatSnils(person.Snils)
                }
            };
        }

        /// <summary>
        /// Generate
        /// </summary>
        /// <param name="legalPerson">Legal person</param>
        /// <returns>Result</returns>
        private async Task<TrustedResponsiblePerson> Generate(LegalPerson legalPerson)
        {
            // An organisation with no PostPersonId, or one whose PostPersonId matches no natural
            // person, gets an empty TrustedResponsiblePerson instead of the error GetById would
            // raise.
            if (string.IsNullOrEmpty(legalPerson.PostPersonId))
            {
                return new TrustedResponsiblePerson();
            }

            var naturalPerson = await _naturalPersonRepo.SelectById(legalPerson.PostPersonId);
            if (naturalPerson == null)
            {
                return new TrustedResponsiblePerson();
            }

            return new TrustedResponsiblePerson
            {
                LastName = naturalPerson.LastName,
                Inn = naturalPerson.Inn,
                Address = naturalPerson.Address,
                BirthDate = TryParseDate(naturalPerson.Birthday),
                CitizenShip = naturalPerson.CitizenIp,
                Name = naturalPerson.FirstName,
                OgrnIp = naturalPerson.OgrnIp,
                Patronymic = naturalPerson.Patronymic,
                IdentityDoc = Parse(naturalPerson),
                Snils = FormatSnils(naturalPerson.Snils)
            };
        }

        /// <summary>
        /// Generate responsible person by id
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns></returns>
        private async Task<TrustedResponsiblePerson> GenerateResponsiblePersonById(string id)
        {
            // Uses the same lookup and empty-result fallbacks as Generate, but keyed by an
            // explicit id.
            if (string.IsNullOrEmpty(id))
            {
                return  new TrustedResponsiblePerson();
            }

            var naturalPerson = await _naturalPersonRepo.SelectById(id);
            if (naturalPerson == null)
            {
                return new TrustedResponsiblePerson();
            }

            // Unlike Generate, this does not copy OgrnIp.
            return new TrustedResponsiblePerson
            {
                LastName = naturalPerson.LastName,
                Inn = naturalPerson.Inn,
                Address = naturalPerson.Address,
                BirthDate = TryParseDate(naturalPerson.Birthday),
                CitizenShip = naturalPerson.CitizenIp,
                Name = naturalPerson.FirstName,
                Patronymic = naturalPerson.Patronymic,
                IdentityDoc = Parse(naturalPerson),
                Snils = FormatSnils(naturalPerson.Snils)
            };
        }

        /// <summary>
        /// Maps the person's identity-document fields one to one. DocDate goes through
        /// TryParseDate, so an unreadable issue date becomes null while the other fields are copied
        /// as they are.
        /// </summary>
        private IIdentityDoc Parse(NaturalPerson person)
        {
            return new IdentityDoc
            {
                IssuedName = person.DocDep,
                DateOfDoc = TryParseDate(person.DocDate),
                CodeOfDocIssued = person.DocDepNum,
                CodeOfDocType = person.DocType,
                SeriesAndNumber = person.DocNum
            };
        }
        
        /// <summary>
        /// Try parse date
        /// </summary>
        /// <param name="date">Date</param>
        /// <returns>Result</returns>
        private DateTime? TryParseDate(string date)
        {
            // Expects the same dd.MM.yyyy layout as PreparedPoADate, but returns null for null,
            // empty or mismatched input instead of throwing.
            if (DateTime.TryParseExact(date, "dd.MM.yyyy", null, DateTimeStyles.None, out var dRes))
            {
                return dRes;
            }

            return null;
        }

        /// <summary>
        /// Format snils
        /// </summary>
        /// <param name="snils">Snils</param>
        /// <returns>Result</returns>
        private string FormatSnils(string snils)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(snils))
            {
                return snils;
            }

            // Splits the first 11 characters into groups of 3, 3, 3 and 2, so 12345678901 becomes
            // 123-456-789 01. Input shorter than 11 characters makes Substring throw, and
            // characters past the eleventh are dropped.
            return $"{snils.Substring(0, 3)}-{snils.Substring(3, 3)}-{snils.Substring(6, 3)} {snils.Substring(9, 2)}";
        }
    }
}
