/*
 * XPath strings that find the КНД attribute and the root Файл element, matching by local name
 * regardless of namespace.
 */
namespace PoA.Mapper.Models.Const
{
    public static class FnsXpathConst
    {
        public static string KndNamespace => @"/*[local-name() = 'Документ']/@*[local-name() = 'КНД']";

        public static string FileDocument => @"/*[local-name() = 'Файл']";

    }
}
