/*
 * Pairs an organisation's INN and KPP with its responsible person, forming one candidate used when
 * searching sender boxes.
 */
using PoA.Interface.Models;

namespace SenderIdentification.Models
{
    internal class FindSenderRule
    {
        public string   Inn;
        public string   Kpp;
        public IPerson  Person;

        public override string ToString()
        {
            return $"ИНН: {Inn}; КПП: {Kpp}; Персона: {Person.LastName} {Person.Name} {Person.Patronymic}";
        }
    }
}
