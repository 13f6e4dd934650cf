/*
 * Maps NoDover503 documents to and from the internal PoADocInfo. It combines the party converters
 * of OldFormatProvider with the date helpers of PoAMapperBase, and it is registered under
 * FormatVersion.NoDoverV503 through FormatType. Both directions log any exception together with
 * the format name and then rethrow it unchanged.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Mapper;
using PoA.Interface.Models;
using PoA.Mapper.Models.Formats.NoDover;
using PoA.Mapper.Models.Impl;
using static PoA.Mapper.Models.Formats.NoDover.NoDover503;

namespace PoA.Mapper.Manual
{
    /// <summary>
    /// Маппер для формата NoDover503
    /// </summary>
    public class PoAMapperNoDover503 : OldFormatProvider, IPoAMapperByType
    {
        private readonly ILogger<PoAMapperNoDover503> _logger;

        public PoAMapperNoDover503(ILogger<PoAMapperNoDover503> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Тип формата
        /// </summary>
        public FormatVersion FormatType => FormatVersion.NoDoverV503;

        /// <summary>
        /// Конвертация в внутренний формат
        /// </summary>
        /// <param name="objectToMap">объект, полученный от пользователя</param>
        public IPoADocInfo Map(FormatVersion formatVersion, object objectToMap)
        {
            try
            {
                // A null object, or any other runtime type, throws NotSupportedException, which is
                // then logged and rethrown by the catch block below.
                var document = objectToMap as NoDover503;
                if(document == null)
                    throw new NotSupportedException($"Передан тип, который не ожидался для провайдера с типом  [{FormatType}]! ");

                // Documents in this format are always marked non-electronic, so their outgoing
                // status follows ExpiredType. PredstInfo must be present and of a known type, and
                // SvYpPrest must be non-null; otherwise the party loaders throw. The codes list is
                // null when any level above it is missing.
                var poa = new PoADocInfo()
                {
                    Number = document.PoACommonInfo?.PoANumber,
                    ExpireDate = ConvertToDateTime(document.PoACommonInfo?.DateOfEnd),
                    BeginDate = ConvertToDateTime(document.PoACommonInfo?.DateOfStart),
                    IsElectron = false,
                    TrustDegree = new DegreeOfTrust()
                    {
                        CodesOfDegree = document.SvYpPrest?.EmpoweredCodeInfo?.CodeOfTrustedSpecificEmpowered?.ToList()
                    },
                    From = LoadFromCompanyDescription(document.PredstInfo),
                    To = LoadToCompanyDescription(document.SvYpPrest),
                };

                return poa;
            }
            catch (Exception e)
            {
                // The exception is logged here and rethrown, so the caller still receives it.
                _logger.LogError(e,$"Ошибка при конвертации в внутренний формат из [{FormatType}]");
                throw;
            }
        }

        /// <summary>
        /// Конвертация в формат исходных данных
        /// </summary>
        /// <param name="objectToMap">объект, полученный от провайдера</param>
        public object MapFrom(FormatVersion formatVersion, IPoADocInfo objectToMap)
        {
           
            // A null document returns null without logging.
            try
            {
                if (objectToMap == null)
                    return null;

                // Only the representative block is taken from LoadTo and placed in a
                // PoAYpDocInfoNew.
                var empowered = new PoAYpDocInfoNew()
                {
                    InformationAboutRepresentativePerson = LoadTo(objectToMap.To)?.InformationAboutRepresentativePerson
                };
                // The code array is written only when codes are present, so otherwise the property
                // keeps its default value.
                if (objectToMap.TrustDegree?.CodesOfDegree != null)
                {
                    empowered.TrustedSpecificEmpowered = objectToMap.TrustDegree?.CodesOfDegree.ToArray();
                }

                // The same fixed header values are written for every output document, and
                // CertPersonInfo is left unset.
                var document = new NoDover503
                {
                    Knd = "1166005",
                    NoCode = "",
                    DoverInfo = new Models.Formats.OnDov.Types.DoverDocInfo()
                    {
                        AgencyFlag = 1
                    },
                    PoACommonInfo = new Models.Formats.OnDov.Types.CommonPoAInfo()
                    {
                        DateOfEnd = ConvertFromDateTime(objectToMap.ExpireDate),
                        DateOfStart = ConvertFromDateTime(objectToMap.BeginDate),
                        PoANumber = objectToMap.Number
                    },
                    PredstInfo = LoadFrom(objectToMap.From),
                    SvYpPrest = empowered
                };

                return document;
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при конвертации в внутренний формат из [{FormatType}]");
                throw;
            }
        }


    }
}
