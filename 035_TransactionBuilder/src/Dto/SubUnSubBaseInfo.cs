/*
 * Settable holder of an Rns value and a body id, unvalidated.
 */
using TransactionBuilder.Interfaces.Dto;

namespace TransactionBuilder.Dto
{
    public class SubUnSubBaseInfo : ISubUnSubBaseInfo
    {
        public string Rns { get; set; }
        public string IdBody { get; set; }
    }
}
