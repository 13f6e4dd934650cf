/*
 * Response reporting whether queried content exists, alongside ResponseBase's shared fields.
 */
using ApiContract.Common.Model;

namespace MitaTro.Contracts.Resp
{
    public class ContentExistResponse : ResponseBase
    {
        public bool Exist { get; set; }
    }
}
