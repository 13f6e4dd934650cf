/*
 * Parser stages in declared order: attributes, parsing, validation, then Ok.
 */
namespace RenbeTor
{
    public enum ParserStage
    {
        Attributes, 
        Parsing, 
        Validate, 
        Ok
    }
}
