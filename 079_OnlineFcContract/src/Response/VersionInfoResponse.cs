/*
 * Extends the shared response base with a version string and a DateTime for when it was added.
 */
using ApiContract.Common.Model;
using System;

namespace OnlineFc.Contract.Response
{
	public class VersionInfoResponse: ResponseBase
	{
		public DateTime TimeOfAdd { get; set; }
		public String Version { get; set; }
	}
}
