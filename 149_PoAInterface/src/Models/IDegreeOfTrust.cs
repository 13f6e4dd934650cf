/*
 * Holds the degree of trust as a list of code strings.
 */
using System.Collections.Generic;

namespace PoA.Interface.Models
{
    public interface IDegreeOfTrust
    {
        List<string> CodesOfDegree { get; }
    }
}
