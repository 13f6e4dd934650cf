/*
 * CanLoad checks a template given as a string, stream or text reader and returns its validation
 * errors through an out string; Load builds a Template from an object.
 */
using System.IO;
using Irony.Parsing;

namespace RenbeTor
{
    internal interface ILoader
    {
        bool CanLoad(string template, out string validationErrors);
        bool CanLoad(Stream template, out string validationErrors);
        bool CanLoad(TextReader template, out string validationErrors);
        Template Load(object template);
    }
}
