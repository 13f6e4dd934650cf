/*
 * Result of sender identification: the chosen box name and the person signing the container, plus
 * a flag that defaults on.
 */
using PoA.Interface.Models;
using SenderIdentification.Interfaces.Models;

namespace SenderIdentification.Models
{
    public class InfoForSend : IInfoForSend
    {
        public string   BoxName             { get ; set ; }
        public IPerson  SignerOfContainer   { get ; set ; }
        /// <summary>
        /// Stays true unless the caller overrides it after construction.
        /// </summary>
        public bool     NeedIncludeOnDov    { get ; set ; } = true;
        
        public InfoForSend(string boxName, IPerson person)
        {
            BoxName             = boxName;
            SignerOfContainer   = person;
        }
    }
}
