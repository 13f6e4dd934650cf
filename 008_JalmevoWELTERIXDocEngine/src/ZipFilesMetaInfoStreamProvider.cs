using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalleTro.WELTERIX.DocEngine;

namespace Jalmevo.WELTERIX.DocEngine
{
	/// <summary>
	/// Провайдер контента макетов печатных форм. Хранит шаблоны в zip-файлах.
	/// </summary>
	public sealed class ZipFilesMetaInfoStreamProvider : IMetaInfoStreamProvider, IMetaInfoProvider
	{
		/// <summary>
		/// Каталог, в котором будут храниться файлы с шаблонами печатных форм.
		/// </summary>
		private readonly string _formsFolder = DocEngineConfiguration.Settings.DefaultMetaInfoProviderFormsFolder;

		// ----------

		/// <summary>
		/// Папка с шаблонами печатных форм.
		/// </summary>
		private string TemplateFolder
		{
			get
			{
				// A relative folder is resolved against the application base directory, not the
				// current directory.
				return !Path.IsPathRooted(_formsFolder) // проверка при использовании прав доступа
					? Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, _formsFolder)
					: _formsFolder;
			}
		}

		// ----------

		/// <summary>
		/// Получить дескрипторы (имена) всех шаблонов из контейнера
		/// </summary>
		/// <returns>Список дескрипторов (имен) шаблонов</returns>
		///	<remarks>
		/// Используется в xsl (xsl:variable name="MetaInfoNames" select="$meta:provider.GetAllTemplateHandles()")
		/// </remarks>
		public IList<string> GetAllTemplateHandles()
		{
			// Handles are zip file names without the extension. Names with another dot, such as
			// a.b.zip giving a.b, are skipped, matching the dot check in GetTemplateView.
			return Directory.EnumerateFiles(TemplateFolder, "*.zip")
				.Select(Path.GetFileNameWithoutExtension)
				.Where(fileName => !fileName.Contains("."))
				.ToList();
		}


		private TemplateImageView GetTemplateView(string templateHandle)
		{
			if (!Directory.Exists(TemplateFolder))
			{
				throw new TemplateException(string.Format("Отсутствует каталог с формами '{0}'", TemplateFolder));
			}

			// A rooted handle or one containing a directory separator, '/' or a dot is reported as
			// not found, so the handle never carries its own extension.
			if (Path.IsPathRooted(templateHandle) ||
				templateHandle.Contains(Path.DirectorySeparatorChar) ||
				templateHandle.Contains(Path.AltDirectorySeparatorChar) ||
				templateHandle.Contains("."))
			{
				throw new TemplateException(string.Format("Не найден файл шаблона: {0}", templateHandle));
			}

			// .zip is appended after Combine. For example, handle form gives
			// TemplateFolder\form.zip.
			var file = new FileInfo(Path.Combine(TemplateFolder, templateHandle) + ".zip");

			if (!file.Exists)
			{
				throw new TemplateException(string.Format("Не найден файл шаблона: {0}", templateHandle));
			}

			// The view copies the file into memory in its constructor, so the file can be closed
			// as soon as it returns.
			using (var stream = file.OpenRead())
			{
				return new TemplateImageView(stream);
			}
		}

		/// <summary>
		/// Получить текст мета-информации (например - шаблон контроллера или каталог мета-информации)
		/// </summary>
		/// <param name="templateHandle">Дескриптор (имя) шаблона</param>
		/// <param name="metaInfoTypeHandle">Дескриптор (имя) элемента шаблона</param>
		/// <returns>Текст мета-информации польностью</returns>
		public string GetDocumentMetaInfo(string templateHandle, string metaInfoTypeHandle)
		{
			// Every call opens and parses the archive again, and nothing is cached between calls.
			return GetTemplateView(templateHandle).GetStringItem(metaInfoTypeHandle);
		}

		/// <summary>
		/// Получить список дескрипторов вхождений мета-информации (имена файлов с типовым контентом шаблона)
		/// </summary>
		/// <param name="templateHandle">Дескриптор (имя) шаблона</param>
		/// <returns>Список дескрипторов</returns>
		public IList<string> GetTemplateMetaInfoTypeHandles(string templateHandle)
		{
			return GetTemplateView(templateHandle).AvailableItems;
		}

		public Stream GetDocumentMetaInfoStream(string templateHandle, string metaInfoTypeHandle)
		{
			// Returns null when the item is not listed. Otherwise the caller gets a new stream and
			// must dispose it.
			return GetTemplateView(templateHandle).GetStreamItem(metaInfoTypeHandle);
		}
	}
}
