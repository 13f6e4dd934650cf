/*
 * Holds a batch of documents with checker settings and two call flags. Each read of
 * GetPackageDescInfo rebuilds a text listing every document's file name and id.
 */
using MK.Interface.Models;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Common.DocumentInfo.CheckerSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MK.Interface.Models.Impl
{
    public class DocumentBatch : IDocumentBatch
    {
        public IEnumerable<Document> DocsToValidate { get; set; }

        public CheckersSettings CheckersSettings { get; set; }

        /// <summary>
        /// Starts as true, so a batch built without setting it is marked for the online service.
        /// </summary>
        public bool UseMkOnline { get; set; } = true;

        public bool IsNativeCall { get; set; }

        public string GetPackageDescInfo => GetPackageDesc();

        private string GetPackageDesc()
        {
            // Null and empty sequences get separate fixed messages rather than an empty string.
            if (DocsToValidate == null)
            {
                return "Документы не описаны!";
            }

            if (!DocsToValidate.Any())
            {
                return "Документы не описаны, но объект не пустой!";
            }

            var builder = new StringBuilder();
            foreach (var docs in DocsToValidate)
            {
                // Each entry is prefixed with a newline, so a non-empty description begins with a
                // line break.
                builder.Append($"{Environment.NewLine}name:{docs.FileName}\tid:{docs.IdDocument}");
            }

            return builder.ToString();
        }
    }
}
