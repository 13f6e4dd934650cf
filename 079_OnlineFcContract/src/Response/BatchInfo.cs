/*
 * Extends the shared response base with a batch identifier held as text.
 */
using ApiContract.Common.Model;
using System;

namespace OnlineFc.Contract.Response
{
    public class BatchInfo: ResponseBase
    {
        public String IdDocumentBatch { get; set; }
    }
}
