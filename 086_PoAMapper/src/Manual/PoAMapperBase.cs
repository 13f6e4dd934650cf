/*
 * Holds field-level conversions shared by the format mappers: dates to and from "dd.MM.yyyy"
 * strings, names to FioType or a single string, and identity documents between the XML and
 * internal shapes. Every helper returns null for null input, so callers can chain them over
 * optional XML elements without checks.
 */
using System;
using System.Globalization;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Mapper;
using PoA.Interface.Models;
using PoA.Mapper.Models.Formats.OnDov.Types;
using static PoA.Mapper.Models.Formats.NoDover.NoDover503;
using PoA.Mapper.Models.Impl;

using Common.Interfaces.Enums;
using PoA.Mapper.Models.Formats.NoDover;

namespace PoA.Mapper.Manual
{
    /// <summary>
    /// Базовый маппер
    /// </summary>
    public abstract class PoAMapperBase
    {
        #region protected

        /// <summary>
        /// Конвертация в дату
        /// </summary>
        /// <param name="existDate">Строка с датой</param>
        /// <returns>Дата</returns>
        protected DateTime? ConvertToDateTime(string existDate)
        {
            
            // Null or empty text means no date.
            if (string.IsNullOrEmpty(existDate))
                return null;
           


            // Only an exact two-digit day, two-digit month and four-digit year separated by dots
            // is accepted, using the invariant culture. A one-digit day or year-first text fails
            // and gives null instead of throwing.
            if (DateTime.TryParseExact(existDate, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var existDateTime))
            {
                return existDateTime;
            }

            return null;
        }


        /// <summary>
        /// Конвертация в строку
        /// </summary>
        /// <param name="dateTime">Дата</param>
        /// <returns>Строка с датой</returns>
        protected string ConvertFromDateTime(DateTime? dateTime)
        {
            if (dateTime == null)
                return null;
           
            // The time of day is dropped, and the output pattern matches the one ConvertToDateTime
            // parses, so the date survives a round trip.
            return dateTime.Value.ToString("dd.MM.yyyy");
        }



        protected FioType ConvertToFioType(ITrustedResponsiblePerson respPerson)
        {
            if (respPerson == null)
                return null;

            return new FioType()
            {
                Name = respPerson.Name,
                Patronymic = respPerson.Patronymic,
                LastName = respPerson.LastName
            };


        }
        protected string ConvertFioToString(ITrustedResponsiblePerson fio)
        {
            if (fio == null)
                return null;

            // Joins last name, name and patronymic with single spaces. TrimEnd removes the
            // trailing spaces left by missing trailing parts, but a missing last name still leaves
            // a leading space: null, "B", "C" gives " B C".
            return $"{fio.LastName} {fio.Name} {fio.Patronymic}".TrimEnd();
        }
        protected string ConvertFioToString(FioType fio)
        {
            if (fio == null)
                return null;

            // Same joining rule as the ITrustedResponsiblePerson overload, applied to the XML name
            // type.
            return $"{fio.LastName} {fio.Name} {fio.Patronymic}".TrimEnd();
        }
 


        /// <summary>
        /// Converts from the XML shape to the internal shape. A DocDate that does not parse becomes
        /// a null DateOfDoc.
        /// </summary>
        protected IIdentityDoc ConvertIdentityDoc(PersonIdentityDoc personIdentityDoc)
        {
            if (personIdentityDoc == null)
                return null;

            return new IdentityDoc()
            {  CodeOfDocType = personIdentityDoc.CodeOfDocType,
                DateOfDoc = ConvertToDateTime(personIdentityDoc.DocDate),
                IssuedName = personIdentityDoc.DocIssueInspection,
                SeriesAndNumber = personIdentityDoc.SerialAnNumber,
                CodeOfDocIssued = personIdentityDoc.CodeOfDocIssueInspection
                
            };
        }
        /// <summary>
        /// Converts from the internal shape to the XML shape, writing DateOfDoc back as dd.MM.yyyy
        /// text.
        /// </summary>
        protected PersonIdentityDoc ConvertIdentityDoc(IIdentityDoc identityDoc)
        {
            if (identityDoc == null)
                return null;

            return new PersonIdentityDoc
            {
                CodeOfDocIssueInspection = identityDoc.CodeOfDocIssued,
                CodeOfDocType = identityDoc.CodeOfDocType,
                DocDate = ConvertFromDateTime(identityDoc.DateOfDoc),
                DocIssueInspection = identityDoc.IssuedName,
                SerialAnNumber = identityDoc.SeriesAndNumber
            };
        }
        #endregion


    }
}
