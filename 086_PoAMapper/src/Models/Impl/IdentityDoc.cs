/*
 * Mutable identity document data; DateOfDoc is nullable, so a document without an issue date holds
 * null.
 */
using System;
using PoA.Interface.Models;

namespace PoA.Mapper.Models.Impl
{
    public class IdentityDoc : IIdentityDoc
    {
        public string SeriesAndNumber { get; set; }
        public DateTime? DateOfDoc { get; set; }
        public string IssuedName { get; set; }
        public string CodeOfDocIssued { get; set; }
        public string CodeOfDocType { get; set; }
    }
}
