/*
 * Extension helpers on NaturalPerson that test whether each name part is missing, and clear single
 * name parts by setting them to null. The Reset methods change the passed object in place, so a
 * later Empty check on that part returns true. NameEmpty combines the three tests.
 */
using Db.Interfaces.Entities.DoverDb;

namespace Db.Interfaces.Extensions
{
    public static class NaturalPersonExtension
    {
        public static bool LastNameEmpty(this NaturalPerson naturalPerson)
        {
            return string.IsNullOrEmpty(naturalPerson.LastName);
        }

        public static bool FirstNameEmpty(this NaturalPerson naturalPerson)
        {
            return string.IsNullOrEmpty(naturalPerson.FirstName);
        }

        public static bool PatronymicEmpty(this NaturalPerson naturalPerson)
        {
            return string.IsNullOrEmpty(naturalPerson.Patronymic);
        }

        public static void ResetLastName(this NaturalPerson naturalPerson)
        {
            naturalPerson.LastName = null;
        }

        public static void ResetFirstName(this NaturalPerson naturalPerson)
        {
            naturalPerson.FirstName = null;
        }

        public static void ResetPatronymic(this NaturalPerson naturalPerson)
        {
            naturalPerson.Patronymic = null;
        }

        public static bool NameEmpty(this NaturalPerson naturalPerson)
        {
            // True when any one part is null or empty, not only when all are. For example, a
            // person with a first and last name but no patronymic counts as empty. The tests stop
            // early in the order first, last, patronymic.
            return naturalPerson.FirstNameEmpty() || naturalPerson.LastNameEmpty() || naturalPerson.PatronymicEmpty();
        }
    }
}
