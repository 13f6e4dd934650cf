/*
 * Serves files over HTTP that were prepared earlier: certificates from the current session temp
 * folder, and document content, visualizations, signed transaction archives and main documents
 * from the content preparer. Each action builds or obtains a stream and returns it as a download.
 * The content actions rely on the preparer already holding the requested item, so the matching
 * preload step has to run first. The derived controller's constructor supplies the preparer and
 * the temp folder operator, and every action shares them.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Microsoft.AspNetCore.Mvc;
using Router.Shared.Attributes;
using Services.Shared.Interfaces.Generics;
using TempFldOperator.Interfaces;

namespace Controller.Shared
{
    /// <summary>
    /// Базовый класс контроллера, обеспечивающего получения содержимого из контейнера и визуализации
    /// </summary>
    public abstract class ContentLoadingControllerBase<TDocFlow>:ControllerBase where TDocFlow:DocFlowBase
    {
        /// <exception cref="FileNotFoundException">В случае, если сертификат не был загружен из контейнера и нет его копии в temp</exception>
        [Route("cert/{certId}")]
        [WebViewIgnoreRoute]
        public  ActionResult LoadCert([FromRoute] string certId)
        {
            // certId comes straight from the route, so the combined path may contain separators or
            // ".." segments and has to be checked before it is opened.
            var path = Path.Combine(_tempFldOperator.CurrentSessionTempFolder, $"cer_{certId}.der");
            // The containment check runs first, so File.Exists is only reached for paths inside
            // the session folder; a path outside it gets the same not-found exception as a missing
            // file.
            if (!IsInsideFolder(_tempFldOperator.CurrentSessionTempFolder, path) || !System.IO.File.Exists(path))
            {
                throw new FileNotFoundException($"Не удалось найти контент сертификата [{certId}]");
                
            }
            // The stream is opened read-only and handed to the File result, which writes it to the
            // response under the name "{certId}.der".
            var fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            return File(fs, "application/octet-stream", $"{certId}.der");
        }

        /// <summary>
        /// Tells whether filePath resolves to a location under folder; a null or empty folder is
        /// taken to mean the current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator makes a sibling folder such as "C:\tmp\s10" fail the prefix
            // test against the root "C:\tmp\s1\".
            if (!root.EndsWith(Path.DirectorySeparatorChar))
            {
                root += Path.DirectorySeparatorChar;
            }

            // GetFullPath collapses ".." segments, so "C:\tmp\s1\cer_x\..\..\y.der" becomes
            // "C:\tmp\y.der" and fails the test; the comparison ignores case.
            return Path.GetFullPath(filePath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        
        /// <exception cref="NoPreloadedContentException">В случае,если в контейнере не найден контент. Возможно, для запрошенного документа предварительная десериализация не производилась</exception>
        /// <exception cref="NoPreloadedDocStreamException">В случае, если весь контейнер не предзагружался</exception>
        [Route("content/{messageId}/{idInContainer}")]
        [WebViewIgnoreRoute]
        public async Task<ActionResult> LoadContent([FromRoute] string messageId, [FromRoute] string idInContainer, [FromQuery] string fileName)
        {
            // The preparer looks the content up by message id and id in the container; the
            // download name comes from the query string, not from the content.
            var stream = await _contentPreparer.GetContent(messageId, idInContainer);
                    return File(stream, "application/octet-stream", fileName);

        }

        [Route("visualization/{id}")]
        [WebViewIgnoreRoute]
        public ActionResult GetVisualizationResult([FromRoute] string id, [FromQuery] string fileName)
        {
            var stream = _contentPreparer.GetVisualizationResult(id);
            return File(stream, "application/octet-stream", fileName);
        }

        [Route("docflowStateVisualization/{id}/{docFlowId}")]
        [WebViewIgnoreRoute]
        public ActionResult GetDocFlowVisualizationResult([FromRoute] string id, [FromQuery] string fileName)
        {
            var stream = _contentPreparer.GetVisualizationResult(id);
            return File(stream, "application/octet-stream", fileName);
        }
        
        [Route("alltranswithsign/{id}/{messageId}")]
        [WebViewIgnoreRoute]
        public async Task<ActionResult> GetAllDocWithSign([FromRoute] long id, [FromRoute] string messageId, [FromQuery] string fileName)
        {
            var stream = await _contentPreparer.GetAllTransDocWithSignInZip(id, messageId);
            return File(stream, "application/octet-stream", fileName);
        }
        
        [Route("TransMainDoc/{id}/{messageId}")]
     
        [WebViewIgnoreRoute]
        public async Task<ActionResult> TransMainDoc([FromRoute] long id, [FromRoute] string messageId)
        {
            var fileStream = await _contentPreparer.GetTransactionMainDocument(id, messageId);
            // Unlike the other actions, this one takes the download name from the preparer's
            // result together with the stream.
            return File(fileStream.Stream, "application/octet-stream", fileStream.FileName);
        }
        private readonly IContentPreparer<TDocFlow> _contentPreparer;
        private readonly ITempFldOperator _tempFldOperator;

        /// <summary>
        /// Derived controllers pass in both dependencies; each is assigned once here and never
        /// changes.
        /// </summary>
        protected ContentLoadingControllerBase(ITempFldOperator tempFldOperator, IContentPreparer<TDocFlow> contentPreparer)
        {
            _tempFldOperator = tempFldOperator;
            _contentPreparer = contentPreparer;
        }
    }
}
