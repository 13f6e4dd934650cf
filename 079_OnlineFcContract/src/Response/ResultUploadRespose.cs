/*
 * Extends the shared response base with only a message Guid.
 */
using ApiContract.Common.Model;
using System;

namespace OnlineFc.Contract.Response
{
	public class ResultUploadRespose: ResponseBase
	{
		public System.Guid MessageId { get; set; }
	}
}
