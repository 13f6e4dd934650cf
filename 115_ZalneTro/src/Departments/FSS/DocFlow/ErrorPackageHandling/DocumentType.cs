/*
 * Declares the two document types of the error package handling flow, with codes 1 and 2. Only the
 * first is flagged IsAlwaysError.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.FSS.DocFlow.ErrorPackageHandling
{
	public sealed class DocumentType : Abstractions.Abstract.DocumentType
	{
		public static readonly DocumentType ErrorDescription =
			new DocumentType(
					"описаниеОшибки",
					1
				)
			{
				IsAlwaysError = true
			};
		
		public static readonly DocumentType ErrorPackageDescription =
			new DocumentType(
					"описаниеОшибочногоПакета",
					2
				);

		/// <summary>
		/// Private, so only the two fields above exist. Each id joins
		/// DocFlowType.ErrorPackageHandling with its code.
		/// </summary>
		private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.ErrorPackageHandling, code)) { }
	}
}
