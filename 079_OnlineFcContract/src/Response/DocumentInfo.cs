/*
 * Extends the shared response base with a document identifier held as text.
 */
using ApiContract.Common.Model;
using System;

namespace OnlineFc.Contract.Response
{
    public class DocumentInfo: ResponseBase
    {
        public String IdDocument { get; set; }
    }
}
