/*
 * Carries a message identifier as text, while the response classes type it as a Guid.
 */
using System.Runtime.CompilerServices;

namespace OnlineFc.Contract.Request
{
	public class ResultReq
	{		
		public string MessageId { get; set; }
	}
}
