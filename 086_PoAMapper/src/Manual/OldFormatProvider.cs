/*
 * Converts between the internal trusted-party description and the old-format XML blocks for both
 * parties of a power of attorney, in both directions. LoadTo and LoadFrom build the XML-side
 * objects from ITrustedPartDescription, and LoadToCompanyDescription and
 * LoadFromCompanyDescription read them back. Conversions of dates, names and identity documents
 * come from PoAMapperBase. The NoDover503 mapper uses these methods in pairs, so a change to one
 * direction usually needs the matching change in the other.
 */
using System;
using Common.Interfaces.Enums;

using PoA.Interface.Models;
using PoA.Mapper.Models.Formats.OnDov.Types;
using PoA.Mapper.Models.Impl;

namespace PoA.Mapper.Manual
{
    /// <summary>
    /// Провайдер для старого формата XML 
    /// </summary>
    public abstract class OldFormatProvider : PoAMapperBase
    {
        #region protected
        #region Доверитель(ели)  
        /// <summary>
        /// Builds the representative block for the To party. The returned object always has a
        /// non-null InformationAboutRepresentativePerson, even when to is null, so callers can read
        /// that property without a check. The natural-person and legal-person parts are filled
        /// independently, so a legal person that has a ResponsiblePerson gets both parts.
        /// </summary>
        protected PoAYpDocInfo LoadTo(ITrustedPartDescription to)
        {
            var infoAboutUp = new PoAYpDocInfo()
            {
                InformationAboutRepresentativePerson = new InformationAboutRepresentativeType()
            };
            // A null party gives an empty representative block rather than null.
            if (to == null)
            {
                return infoAboutUp;
            }

            if (to.ResponsiblePerson != null)
            {
                infoAboutUp.InformationAboutRepresentativePerson.NaturalPerson = new IndividualPersonType()
                {
                    Citizenship = to.ResponsiblePerson.CitizenShip,
                    DateOfBirth = ConvertFromDateTime(to.ResponsiblePerson.BirthDate),
                    Fio = ConvertToFioType(to.ResponsiblePerson),
                    IdentityDoc = ConvertIdentityDoc(to.ResponsiblePerson.IdentityDoc),
                    InnFl = to.ResponsiblePerson.Inn,
                    OgrnFl = to.ResponsiblePerson.OgrnIp
                };
            }

            // Only OrgType.LegalPerson fills the legal block. Any other OrgType leaves LegalPerson
            // null, and the party is then described by natural-person data alone.
            if (to.OrgType == OrgType.LegalPerson)
            {
                infoAboutUp.InformationAboutRepresentativePerson.LegalPerson = new LegalEntityType
                {
                    InnLegal = to.OrgInn,
                    Kpp = to.OrgKpp,
                    Ogrn = to.Ogrn,
                    OrgName = to.OrgName
                };
            }

            return infoAboutUp;

        }
        #endregion

        #region Повереннный(е)

        /// <summary>
        /// Builds the PredstInfo block and returns null for a null party. NaturalPerson produces an
        /// IndividualPersonType. Every other OrgType, including LegalPerson, falls into the else
        /// branch and produces a LegalPersonType with the responsible person as its leader.
        /// </summary>
        protected RepresentativeCompanyInfo LoadFrom(ITrustedPartDescription from)
    {
            if (from == null)
                return null;
            if (from.OrgType == OrgType.NaturalPerson)
            {
                // ResponsiblePerson may be null here. The null-conditional reads then leave each
                // personal field null instead of throwing, and ConvertToFioType returns null as
                // well.
                var info = new RepresentativeCompanyInfo()
                {
                    PredstInfo = new IndividualPersonType()
                    {
                        IdentityDoc = ConvertIdentityDoc(from.ResponsiblePerson?.IdentityDoc),
                        Citizenship = from.ResponsiblePerson?.CitizenShip,
                        DateOfBirth = ConvertFromDateTime(from.ResponsiblePerson?.BirthDate),
                        Fio = ConvertToFioType(from.ResponsiblePerson),
                        InnFl = from.ResponsiblePerson?.Inn,
                        OgrnFl = from.ResponsiblePerson?.OgrnIp
                    }
                };
                return info;
            }
            else
            {
                // Only the leader's name and INN are carried in this branch. The responsible
                // person's birth date, citizenship and identity document are not written.
                return new RepresentativeCompanyInfo()
                {
                    PredstInfo = new LegalPersonType
                    {
                        OrgName = from.OrgName,
                        Kpp = from.OrgKpp,
                        Ogrn = from.Ogrn,
                        InnLegal = from.OrgInn,
                        OrgLeader = new OrgLeaderType
                        {
                            Fio = ConvertToFioType(from.ResponsiblePerson),
                            InnFl = from.ResponsiblePerson?.Inn
                        }
                    }
                };
                
            }
        }

        #endregion

        #region Доверенное лицо
        /// <summary>
        /// Reverse of LoadTo. authorizedCompanyInfo is dereferenced directly, so it must not be
        /// null. Returns null when the representative block is missing. OrgType starts as
        /// NaturalPerson and becomes LegalPerson only when a LegalPerson block is present.
        /// </summary>
        protected ITrustedPartDescription LoadToCompanyDescription(PoAYpDocInfo authorizedCompanyInfo)
    {
        if (authorizedCompanyInfo.InformationAboutRepresentativePerson == null)
            return null;

        var to = new TrustedPartDescription()
        {
            OrgType = OrgType.NaturalPerson
        };

        if (authorizedCompanyInfo.InformationAboutRepresentativePerson.LegalPerson != null)
        {
            to.Ogrn = authorizedCompanyInfo.InformationAboutRepresentativePerson.LegalPerson.Ogrn;
            to.OrgInn = authorizedCompanyInfo.InformationAboutRepresentativePerson.LegalPerson.InnLegal;
            to.OrgKpp = authorizedCompanyInfo.InformationAboutRepresentativePerson.LegalPerson.Kpp;
            to.OrgName = authorizedCompanyInfo.InformationAboutRepresentativePerson.LegalPerson.OrgName;
            to.OrgType = OrgType.LegalPerson;
        }
        // The responsible person is loaded from the NaturalPerson block in both cases, so a legal
        // person keeps its natural-person data too.
        to.ResponsiblePerson =
            LoadNaturalPerson(authorizedCompanyInfo.InformationAboutRepresentativePerson.NaturalPerson);
        // For a natural person the organisation fields are derived from the person. For example,
        // LastName "A", Name "B" and a null patronymic give OrgName "A B". OrgInn and Ogrn are
        // null when the NaturalPerson block is absent.
        if (to.OrgType == OrgType.NaturalPerson)
        {
            to.OrgName = ConvertFioToString(authorizedCompanyInfo.InformationAboutRepresentativePerson.NaturalPerson?.Fio);
            to.OrgInn = to.ResponsiblePerson?.Inn;
            to.Ogrn = to.ResponsiblePerson?.OgrnIp;
        }

        return to;
    }


        /// <summary>
        /// Reverse of LoadFrom, chosen by the runtime type of PredstInfo. representativePersonInfo
        /// must be non-null. A null PredstInfo, or any other type, reaches the default case and
        /// throws NotSupportedException.
        /// </summary>
        protected ITrustedPartDescription LoadFromCompanyDescription(RepresentativeCompanyInfo representativePersonInfo)
        {
            switch (representativePersonInfo.PredstInfo)
            {
                case IndividualPersonType naturalPerson:
                    // OrgName here comes from FioType's own ToString, not from ConvertFioToString,
                    // so its text can differ from the name built by LoadToCompanyDescription.
                    return new TrustedPartDescription()
                    {
                        OrgInn = naturalPerson.InnFl,
                        Ogrn = naturalPerson.OgrnFl,
                        OrgType = OrgType.NaturalPerson,
                        OrgName = naturalPerson.Fio?.ToString(),
                        ResponsiblePerson = new TrustedResponsiblePerson
                        {
                            Inn = naturalPerson.InnFl,
                            OgrnIp = naturalPerson.OgrnFl,
                            LastName = naturalPerson.Fio?.LastName,
                            Name = naturalPerson.Fio?.Name,
                            Patronymic = naturalPerson.Fio?.Patronymic,
                            BirthDate = ConvertToDateTime(naturalPerson.DateOfBirth),
                            IdentityDoc = ConvertIdentityDoc(naturalPerson.IdentityDoc)
                        }
                    };
                // Mirrors the legal branch of LoadFrom: the responsible person gets only the
                // leader's name parts and INN, and BirthDate and IdentityDoc stay unset.
                case LegalPersonType legalPerson:
                    return new TrustedPartDescription()
                    {
                        OrgInn = legalPerson.InnLegal,
                        OrgKpp = legalPerson.Kpp,
                        OrgName = legalPerson.OrgName,
                        Ogrn = legalPerson.Ogrn,
                        OrgType = OrgType.LegalPerson,
                        ResponsiblePerson = new TrustedResponsiblePerson()
                        {
                            Name = legalPerson.OrgLeader?.Fio?.Name,
                            LastName = legalPerson.OrgLeader?.Fio?.LastName,
                            Patronymic = legalPerson.OrgLeader?.Fio?.Patronymic,
                            Inn = legalPerson.OrgLeader?.InnFl
                        }
                    };
                default:
                    throw new NotSupportedException("Неожиданный тип СвПредст");
            }
        }
        #endregion
        #endregion
        #region private

        /// <summary>
        /// Returns null for null input. A DateOfBirth that does not parse as dd.MM.yyyy gives a
        /// null BirthDate instead of an error.
        /// </summary>
        private ITrustedResponsiblePerson LoadNaturalPerson(IndividualPersonType individualPerson)
        {
            if (individualPerson == null)
                return null;

            return new TrustedResponsiblePerson()
            {
                LastName = individualPerson.Fio?.LastName,
                Name = individualPerson.Fio?.Name,
                Patronymic = individualPerson.Fio?.Patronymic,
                
                BirthDate = ConvertToDateTime(individualPerson.DateOfBirth),
                IdentityDoc = ConvertIdentityDoc(individualPerson.IdentityDoc),
                Inn = individualPerson.InnFl,
                CitizenShip = individualPerson.Citizenship,
                OgrnIp = individualPerson.OgrnFl
            };
        }

       



        #endregion
    }
}
