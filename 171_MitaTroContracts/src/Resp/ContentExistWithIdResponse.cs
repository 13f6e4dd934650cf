/*
 * Extends the existence response with an internal content id.
 */
using ApiContract.Common.Model;

namespace MitaTro.Contracts.Resp
{
    public class ContentExistWithIdResponse : ContentExistResponse
    {
        public string InternalContentId { get; set; }
    }
}
