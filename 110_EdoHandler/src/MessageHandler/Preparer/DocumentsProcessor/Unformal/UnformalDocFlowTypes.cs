/*
 * Maps three CYROVEL letter doc flows to the document type of each flow's letter description. A
 * flow is informal exactly when it is a key in this map. Other flows get null from GetDocument.
 */
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using ZalneTro.Abstractions;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.DocumentsProcessor.Unformal
{
	/// <summary>
	/// Cyrovel letter flows treated as informal, each mapped to the document type of its letter
	/// description.
	/// </summary>
	internal class UnformalDocFlowTypes : IUnformalDocFlowTypes
	{
		/// <summary>
		/// Built once in the constructor and never modified afterwards.
		/// </summary>
		private readonly IDictionary<DocFlowType, DocumentType> _unformalDocFlowTypes;

		public UnformalDocFlowTypes()
		{
			_unformalDocFlowTypes = InitUnformalDocFlowType();
		}

		private IDictionary<DocFlowType, DocumentType> InitUnformalDocFlowType()
		{
			return new Dictionary<DocFlowType, DocumentType>
			{
				{
					ZalneTro.Departments.CYROVEL.DocFlow.DocFlowType.LetterAgencyFSGS,
					ZalneTro.Departments.CYROVEL.DocFlow.LetterAgencyFSGS.DocumentType.LetterDescription
				},
				{
					ZalneTro.Departments.CYROVEL.DocFlow.DocFlowType.LetterRespondent,
					ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent.DocumentType.LetterDescription
				},
				{
					ZalneTro.Departments.CYROVEL.DocFlow.DocFlowType.Mailing,
					ZalneTro.Departments.CYROVEL.DocFlow.Mailing.DocumentType.LetterDescription
				}
			};
		}
		
		/// <summary>
		/// Checks the key first, so an unknown doc flow returns null instead of raising
		/// KeyNotFoundException.
		/// </summary>
		public DocumentType GetDocument(DocFlowType docFlowType)
		{
			return IsUnformalDocFlowType(docFlowType) ? _unformalDocFlowTypes[docFlowType] : null;
		}

		public bool IsUnformalDocFlowType(DocFlowType docFlow)
		{
			return _unformalDocFlowTypes.ContainsKey(docFlow);
		}
	}
}
