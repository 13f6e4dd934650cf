using System.Collections.Generic;
using PoA.Common.BaseTypes.Enums;

namespace Router.PoA.Models.Response
{
    /// <summary>
    /// Answer of api/poa/count, mapped by name from ListOfPoaCount.
    /// </summary>
    public class EntitiesCount
    {
        public int AllCount { get; set; }

        public Dictionary<PoAType, int> ByType { get; set; }
    }
}
