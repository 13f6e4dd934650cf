/*
 * Shape of an expression run result: errors are nested by an integer key and then two string keys
 * down to detail lists, with affected and erroneous row lists kept per integer key.
 */
using System.Collections.Generic;

namespace RenbeTor
{
    public interface IExpressionRunResultRepresentation
    {
        Dictionary<int, Dictionary<string, Dictionary<string, List<ResultDetail>>>> Errors { get; }

        Dictionary<int, List<string>> AffectedRows { get; }
        
        Dictionary<int, List<string>> ErroneousRows { get; }
    }
}
