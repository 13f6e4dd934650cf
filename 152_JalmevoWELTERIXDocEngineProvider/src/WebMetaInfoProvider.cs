/*
 * Points the template folder at the configured forms folder under AppRootPath, which defaults to
 * the current directory.
 */
using System.IO;
using RalleTro.WELTERIX.DocEngine;

namespace Jalmevo.WELTERIX.DocEngineProviders
{
	public class WebMetaInfoProvider : Jalmevo.WELTERIX.DocEngine.MetaInfoProvider
	{
		/// <summary>
		/// Static and settable; each TemplateFolder read combines the path afresh, so a change
		/// takes effect on the next read.
		/// </summary>
		public static string AppRootPath = ".";

		public override string TemplateFolder
		{
			get { return Path.Combine(AppRootPath, DocEngineConfiguration.Settings.DefaultMetaInfoProviderFormsFolder); }
		}
	}
}
