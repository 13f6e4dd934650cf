using OnlineMK.Models.Out.Dict;

namespace EdoHandler.Regulations.Interfaces.Handlers.MkResult
{
    /// <summary>
    /// Dictionaries that the format check gave for a container.
    /// </summary>
    public interface IMkResultAdapter
    {
        Dictionary MainDictionary { get; }

        Dictionary MainDocumentDictionary { get; }

        Dictionary GetDocumentDictionary(string documentName);
    }
}
