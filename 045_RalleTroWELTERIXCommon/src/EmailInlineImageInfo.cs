/*
 * Plain data holder pairing an image token with its path and media type.
 */
namespace RalleTro.WELTERIX.Common
{
    public class EmailInlineImageInfo
    {
        public string ImageToken { get; set; }
        public string ImagePath { get; set; }
        public string ImageMetaType { get; set; }
    }
}
