/*
 * Mutable holder for the results of batch generation. IDataAfterGenBatch exposes it read-only,
 * while internal code fills it through the setters.
 */
using OnlineMkProxy.InternalInterface;
using OnlineMK.Models.Common;
using System.Collections.Generic;
using OnlineMK.Models.Common.DocumentInfo;

namespace OnlineMkProxy.Model
{
	internal class DataAfterGenBatch : IDataAfterGenBatch
	{
		public DataAfterGenBatch()
		{
			// Both collections start empty, so readers never see them null. BatchInfo and
			// InputDocInfo stay null until assigned.
			BatchFileHashInfo = new List<KeyValuePair<string,string>>();
			PathToFilesToSendWithZip = new Dictionary<string, System.Guid>();
		}
		/// <inheritdoc />
		public Batch BatchInfo { get; set; }

		/// <inheritdoc />
		public Dictionary<string, System.Guid> PathToFilesToSendWithZip { get; set; }

		/// <inheritdoc />
		public List<KeyValuePair<string, string>> BatchFileHashInfo { get; set; }

		/// <inheritdoc />
		public Document[] InputDocInfo { get; set; }
	}
}
