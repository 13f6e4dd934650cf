using EdoHandler.MessageHandler.Models;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;

namespace MK.ResultAdapter.Extensions
{
    /// <summary>
    /// The employee's name that the format check reads from a sick-leave document. It stands beside
    /// EdoHandler's Employee, which the MK.ResultAdapter part cannot reference.
    /// </summary>
    public static class SickLeaveDictionaryExtensions
    {
        /// <summary>
        /// Old sick-leave documents (the ELN request result) carry the name under the "_ln" keys.
        /// </summary>
        public static Employee GetFioOldSickleave(this Dictionary dictionary)
        {
            return new Employee
            {
                LastName = dictionary.FirstOrDefaultTx(MkFlagsConst.SurnameLn),
                FirstName = dictionary.FirstOrDefaultTx(MkFlagsConst.NameLn),
                Patronymic = dictionary.FirstOrDefaultTx(MkFlagsConst.PatronymicLn)
            };
        }

        /// <summary>
        /// Newer sick-leave documents carry the name under the person keys.
        /// </summary>
        public static Employee GetFioNewSickleave(this Dictionary dictionary)
        {
            return new Employee
            {
                LastName = dictionary.FirstOrDefaultTx(MkFlagsConst.LastName),
                FirstName = dictionary.FirstOrDefaultTx(MkFlagsConst.FirstName),
                Patronymic = dictionary.FirstOrDefaultTx(MkFlagsConst.MiddleName)
            };
        }
    }
}
