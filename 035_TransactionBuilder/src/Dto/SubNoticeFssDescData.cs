/*
 * Settable data holder for ISubNoticeFssDescData, with no logic or validation.
 */
using TransactionBuilder.Interfaces.Dto;

namespace TransactionBuilder.Dto
{
    public class SubNoticeFssDescData : ISubNoticeFssDescData
    {
        public string Rns { get; set; }
        public string DocTypeName { get; set; }
        public string TransName { get; set; }
    }
}
