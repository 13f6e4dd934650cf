/*
 * Inline email images, each tied to a file name through ValueDescription.
 */
using RalleTro.WELTERIX.Common.Attributes;

namespace RalleTro.WELTERIX.Common.EmailService
{
    public enum EmailInlineImages
    {
        [ValueDescription("join.png")]
        JoinButton = 0
    }
}
