/*
 * Wraps an OnlineMkResultDto and exposes its main dictionary, its main document dictionary and its
 * per-document dictionaries through IMkResultAdapter.
 */
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using OnlineMK.Models.Out;
using OnlineMK.Models.Out.Dict;
using MK.ResultAdapter;

namespace EdoHandler.Regulations.Handlers.MkResult
{
    /// <inheritdoc />
    public class MkResultAdapter : IMkResultAdapter
    {
        private readonly OnlineMkResultDto _mkResultDto;

        /// <inheritdoc />
        public MkResultAdapter(OnlineMkResultDto dto)
        {
            _mkResultDto = dto;
            // Both dictionaries are read once here and kept for the adapter's lifetime, while
            // GetDocumentDictionary queries the wrapped DTO again on every call.
            MainDictionary = _mkResultDto.GetMainDictionary();
            MainDocumentDictionary = _mkResultDto.GetMainDocumentDictionary();
        }

        /// <inheritdoc />
        public Dictionary MainDictionary { get; }

        /// <inheritdoc />
        public Dictionary MainDocumentDictionary { get; }

        /// <inheritdoc />
        public Dictionary GetDocumentDictionary(string documentName)
        {
            return _mkResultDto.GetDictionary(documentName);
        }
    }
}
