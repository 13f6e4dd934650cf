using System;

namespace Router.PoA.Models.Response
{
    public class NewPoaResult
    {
        /// <summary>
        /// A Guid, which is Guid.Empty while it is not set.
        /// </summary>
        public Guid Id { get; set; }
    }
}
