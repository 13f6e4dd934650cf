using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using Jalmevo.WELTERIX.DocEngine.Model;
using RalleTro.WELTERIX.DocEngine;
using Ionic.Zip;

namespace Jalmevo.WELTERIX.DocEngine
{
	/// <summary>
	/// Внутреннее представление набора данных о шаблоне формы
	/// </summary>
	/// <remarks>
	/// Используется в MetaInfoProvider и XsltTransformProvider
	/// </remarks>
	public class TemplateImage
	{
		/// <summary>
		/// Имя файла каталога элеменов сериализованного шаблона
		/// </summary>
		private const string CatalogFileName = "MetaInfoCatalog.xml";

		/// <summary>
		/// Валидаторы по расширениям
		/// </summary>
		private static readonly Dictionary<string, Action<string>> TemplateItemContentValidators = new Dictionary<string, Action<string>>
		{
			{ ".json", ValidateJson }
		};

		// *===================================================

		/// <summary>
		/// Описание элементов шаблона
		/// </summary>
		/// <remarks>
		/// Key - MetaInfoType Entry.MetaInfoName
		/// Item - значения
		/// </remarks>
		public Dictionary<string, string> ContentList { get; set; }
		// list<string,string> I.e. "xml"
		// NO_CONTROLS.XML, NO_RULES.XML, NO_PROP.XML, NO_ACT.XML


		// *===================================================

		/// <summary>
		/// Конструктор
		/// </summary>
		public static TemplateImage Create(byte[] image)
		{
			// Creation goes only through this factory, so a TemplateImage is never seen before
			// Load has filled ContentList.
			var templateImage = new TemplateImage();
			templateImage.Load(image);
			return templateImage;
		}

		/// <summary>
		/// Конструктор (сокрытый)
		/// </summary>
		private TemplateImage()
		{
			// намеренно пустой
		}

		/// <summary>
		/// Проверка элемента шаблона на валидность (xml)
		/// </summary>
		/// <param name="data">Проверяемый xml документ</param>
		private static void ValidateXml(string data)
		{
			if (string.IsNullOrEmpty(data))
			{
				return;
			}

			var xmlText = data.TrimStart();

			// Text that does not start with '<' after leading whitespace is passed through
			// unchecked. Only XML-looking text is parsed.
			if (string.IsNullOrEmpty(xmlText) || xmlText[0] != '<')
			{
				// По техзаданию мы не должны валидировать элементы не xml-типа
				return;
			}

			try
			{
				// Parsed only to prove the text is well-formed. The tree is discarded.
				XElement.Parse(data);
			}
			catch (System.Xml.XmlException ex)
			{
				throw new TemplateException("Элемент шаблона не является валидным xml", ex);
			}
		}

		/// <summary>
		/// Проверка элемента шаблона на валидность (json)
		/// </summary>
		/// <param name="data">Проверяемый объект json</param>
		private static void ValidateJson(string data)
		{
		}

		/// <summary>
		/// Получить проверщик по имени файла
		/// </summary>
		/// <param name="fileName">Имя файла элемента шаблона</param>
		/// <returns></returns>
		private static Action<string> GetContentValidator(string fileName)
		{
			// The extension is lower-cased so .JSON and .json pick the same validator. A null name
			// gives an empty extension and so the XML check.
			var extension = (Path.GetExtension(fileName ?? string.Empty) ?? string.Empty).ToLowerInvariant();

			Action<string> validator;

			// Any extension without its own entry falls back to the XML check.
			return TemplateItemContentValidators.TryGetValue(extension, out validator)
					   ? validator
					   : ValidateXml;
		}

		/// <summary>
		/// Загрузка данных шаблона из контейнера
		/// </summary>
		/// <param name="image">Данные шаблона</param>
		private void Load(byte[] image)
		{
			// Every entry is decoded to text before the catalog is read, so entries the catalog
			// does not list are held in memory too.
			var dictionary = ExtractArchiveToDictionary(image);
			
			// Names are matched exactly and case-sensitively, so the catalog must sit at the
			// archive root under this exact name.
			if (!dictionary.ContainsKey(CatalogFileName))
			{
				throw new TemplateException("Архив не содержит файл MetaInfoCatalog.xml");
			}
			
			MetaInfoCatalog metaInfoCatalog;
			try
			{
				metaInfoCatalog = DeserializeMetaInfoCatalog(dictionary[CatalogFileName]);
			}
			catch (Exception ex)
			{
				// Any failure while deserializing surfaces as a TemplateException, with the cause
				// kept as InnerException.
				throw new TemplateException("Ошибка при десериализации файла каталога", ex);
			}

			ContentList = new Dictionary<string, string>();
			foreach (var info in metaInfoCatalog.MetaInfo)
			{
				// A catalog entry that names a file missing from the archive stops the whole load.
				if (!dictionary.ContainsKey(info.FileName))
				{
					throw new TemplateException("Архив не содержит файл " + info.FileName);
				}
				// Content is trimmed before it is validated and stored, so stored items carry no
				// outer whitespace.
				var value = dictionary[info.FileName].Trim();
				try
				{
					GetContentValidator(info.FileName)(value);
				}
				catch (TemplateException ex)
				{
					// Only a TemplateException is rewrapped to add the file name. Other exceptions
					// pass through unchanged.
					throw new TemplateException("Архив содержит невалидный файл " + info.FileName + ": " + ex.Message, ex);
				}
				// A repeated MetaInfoName in the catalog makes Add throw ArgumentException.
				ContentList.Add(info.MetaInfoName, value);
			}
		}

		private Dictionary<string, string> ExtractArchiveToDictionary(byte[] image)
		{
			var encoding = Encoding.UTF8;
			var data = new Dictionary<string, string>();

			// Entry names are read with code page 866, while entry contents are decoded as UTF-8.
			using (var inputStream = new MemoryStream(image))
			using (var zip = ZipFile.Read(inputStream, new ReadOptions()
			                                           	{
			                                           		Encoding = Encoding.GetEncoding(866)
			                                           	}))
			{
				foreach (ZipEntry entry in zip)
				{
					using (var memoryStream = new MemoryStream())
					{
						entry.Extract(memoryStream);
						// Extract leaves the position at the end, so without this rewind ReadToEnd
						// would return nothing.
						memoryStream.Position = 0;
						using (var stream = new StreamReader(memoryStream, encoding))
						{
							var result = stream.ReadToEnd();
							// Two entries with the same name make Add throw ArgumentException.
							data.Add(entry.FileName, result);
						}
					}
				}
			}

			return data;
		}

		private static MetaInfoCatalog DeserializeMetaInfoCatalog(string catalogAsXml)
		{
			var serializer = new XmlSerializer(typeof (MetaInfoCatalog));

			using (TextReader catalogStream = new StringReader(catalogAsXml))
			{
			    return serializer.Deserialize(catalogStream) as MetaInfoCatalog;
			}
		}
	}
}
