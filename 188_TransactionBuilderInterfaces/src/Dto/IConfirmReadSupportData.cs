/*
 * Data of a read confirmation: a list of Uuids, the Id of the body and the Rns.
 */
using System.Collections.Generic;

namespace TransactionBuilder.Interfaces.Dto
{
    /// <summary>
    /// Данные подтверждения прочтения.
    /// </summary>
    public interface IConfirmReadSupportData
    {
        IList<string> Uuids { get; }

        string BodyId { get; }

        string Rns { get; }
    }
}
