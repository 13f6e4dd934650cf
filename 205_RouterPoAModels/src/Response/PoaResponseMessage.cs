using System.Collections.Generic;
using Router.PoA.Models.Response.Sup;

namespace Router.PoA.Models.Response
{
    /// <summary>
    /// One page of api/poa: the count of all matches, the page and whether more follow.
    /// </summary>
    public class PoaResponseMessage
    {
        public int Count { get; set; }

        public List<PoADeclaration> Data { get; set; }

        public bool Next { get; set; }
    }
}
