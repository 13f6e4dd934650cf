/*
 * Mutable data for a person in a power of attorney, serving as both ITrustedResponsiblePerson and
 * IPerson.
 */
using System;
using PoA.Interface.Models;

namespace PoA.Mapper.Models.Impl
{
    /// <summary>
    ///     Ответственное лицо
    /// </summary>
    public class TrustedResponsiblePerson : ITrustedResponsiblePerson, IPerson
    {
        public IIdentityDoc IdentityDoc { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string Patronymic { get; set; }
        public string Inn { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Address { get; set; }
        public string CitizenShip { get; set; }
        public string OgrnIp { get; set; }
        public string Snils { get; set; }

        /// <summary>
        /// Joins last name and first name with a space and appends the patronymic only when it is
        /// non-empty. For example, LastName "A", Name "B" and an empty Patronymic give "A B", with
        /// no trailing space.
        /// </summary>
        public string GetFullName()
        {
            string result = $"{LastName} {Name}";

            if (!string.IsNullOrEmpty(Patronymic))
            {
                result = $"{result} {Patronymic}";
            }

            return result;
        }
    }
}
