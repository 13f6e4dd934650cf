/*
 * Extends the shared response base with a message Guid and a text result.
 */
using ApiContract.Common.Model;
using System;

namespace OnlineFc.Contract.Response
{
	public class CheckResultResponse:ResponseBase
    {
		public System.Guid MessageId { get; set; }
		public string Result { get; set; }
	}
}
