/*
 * Settable list of degree codes behind IDegreeOfTrust, null until assigned.
 */
using System.Collections.Generic;
using PoA.Interface.Models;

namespace PoA.Mapper.Models.Impl
{
    public class DegreeOfTrust : IDegreeOfTrust
    {
        public List<string> CodesOfDegree { get; set; }
    }
}
