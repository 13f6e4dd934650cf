/*
 * One replaceable location in a document, given as an XPath expression.
 */
namespace FCRenamer.Abstractions.Internal.Metadata.Replacement
{
    internal class ReplacementInfo
    {
        public string XPath { get; set; }
    }
}
