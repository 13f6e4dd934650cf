using RalleTro.WELTERIX.DocEngine;

namespace Jalmevo.WELTERIX.DocEngine
{
	/// <summary>
	/// Предоставляет реквизиты для правил актуализации реквизитов.
	/// </summary>
	public class RequisiteProvider : IRequisiteProvider
	{
		/// <summary>
		/// Every requisite reads as empty, and no path ever exists, whatever the source.
		/// </summary>
		public string GetRequisite(string requisiteDataRef, XmlRepresentation source)
		{
			return string.Empty;
		}

		public bool HasPath(string requisiteDataRef, XmlRepresentation source)
		{
			return false;
		}
	}
}
