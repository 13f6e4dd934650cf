/*
 * Serves template meta-information from zip archives kept in a forms folder under the application
 * startup path. Each request finds the template file by its handle, reads the whole file, and
 * unpacks it through TemplateImage. GetDocumentMetaInfo then returns one item's text, and
 * GetTemplateMetaInfoTypeHandles returns the item names. Every call rereads and reparses the file.
 * The block comment below shows the MetaInfoCatalog.xml layout expected inside an archive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using RalleTro.WELTERIX.DocEngine;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;

namespace Jalmevo.WELTERIX.DocEngine
{
	/* Пример конфигурации шаблона формы:
	<?xml version="1.0" encoding="utf-8" ?>
	<MetaInfoCatalog>
		<MetaInfo>
			<MetaInfoName>Properties</MetaInfoName>
			<FileName>NO_prop.xml</FileName>
		</MetaInfo>
		<MetaInfo>
			<MetaInfoName>Controls</MetaInfoName>
			<FileName>NO_controls.xml</FileName>
		</MetaInfo>
		<MetaInfo>
			<MetaInfoName>Rules</MetaInfoName>
			<FileName>NO_rules.dat</FileName>
		</MetaInfo>
		<MetaInfo>
			<MetaInfoName>Actual</MetaInfoName>
			<FileName>NO_act.dat</FileName>
		</MetaInfo>
	</MetaInfoCatalog>
	*/
    public class MetaInfoProvider : IMetaInfoProvider
    {
        /// <summary>
        /// Read once, when the provider is constructed.
        /// </summary>
        private readonly string _formsFolder = DocEngineConfiguration.Settings.DefaultMetaInfoProviderFormsFolder;

        public virtual string TemplateFolder
        {
            // Plain concatenation, not Path.Combine, so the setting must carry its own leading
            // separator: startup path C:\App and setting \Forms give C:\App\Forms.
            get { return Application.StartupPath + _formsFolder; }
        }

        /// <summary>
        /// Virtual, so a subclass can supply template bytes from another source; both public
        /// lookups read through this method.
        /// </summary>
        protected virtual byte[] GetTemplateFile(string templateHandle)
        {
            return File.ReadAllBytes(GetTemplateFilePath(templateHandle));
        }

        public string GetDocumentMetaInfo(string templateHandle, string metaInfoTypeHandle)
        {
            return GetTemplateMetaInfo(GetTemplateFile(templateHandle), metaInfoTypeHandle);
        }

        public IList<string> GetAllTemplateHandles()
        {
            throw new NotSupportedException();
        }

        public IList<string> GetTemplateMetaInfoTypeHandles(string templateHandle)
        {
            return GetTemplateMetaInfoTypes(GetTemplateFile(templateHandle));
        }

        private string GetTemplateFilePath(string templateHandle)
        {
            if (!Directory.Exists(TemplateFolder))
            {
                throw new TemplateException(string.Format("Отсутствует каталог с формами '{0}'", TemplateFolder));
            }

            // Takes the first file whose name ends with the handle, ignoring case. Handle prop.zip
            // matches both NO_prop.zip and prop.zip, whichever comes first in the listing.
            string templateFile = Array.Find(Directory.GetFiles(TemplateFolder),
                @file =>
                    file.EndsWith(templateHandle, true,
                        CultureInfo.CurrentCulture));

            // Array.Find yields null when nothing matches, which ends here as a TemplateException
            // naming the handle.
            if (string.IsNullOrEmpty(templateFile) || !File.Exists(templateFile))
            {
                throw new TemplateException(string.Format("Не найден файл шаблона: {0}", templateHandle));
            }

            return templateFile;
        }

        private static string GetTemplateMetaInfo(byte[] image, string metaInfoTypeHandle)
        {
            var imageContent = TemplateImage.Create(image);
            string itemValue;
            // An item name missing from the catalog yields an empty string rather than an error.
            return imageContent.ContentList.TryGetValue(metaInfoTypeHandle, out itemValue) 
                ? itemValue 
                : string.Empty;
        }

        private static IList<string> GetTemplateMetaInfoTypes(byte[] image)
        {
            // Returns the catalog's MetaInfoName values as a new list.
            return new List<string>(TemplateImage.Create(image).ContentList.Keys);
        }
    }
}
