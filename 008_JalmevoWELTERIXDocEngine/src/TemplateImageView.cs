using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Ionic.Zip;
using Jalmevo.WELTERIX.DocEngine.Model;
using RalleTro.WELTERIX.DocEngine;
using Path = System.IO.Path;

namespace Jalmevo.WELTERIX.DocEngine
{
    /// <summary>
    /// Представление данных содержимого шаблона для работы через потоки
    /// </summary>
    public class TemplateImageView : IDisposable
    {
        /// <summary>
        /// Читатель элемента шаблона по-умолчанию (строка)
        /// </summary>
        private static readonly TemplateItemReader DefaultReader = new TemplateItemReader
                                                              {
                                                                  Validator = ValidateXml,
                                                                  AsStringReader = ReadAsUtf8String
                                                              };

        /// <summary>
        /// Читатели элементов шаблона по расширениям
        /// </summary>
        private static readonly IDictionary<string, TemplateItemReader> ReadersByExtensions =
            new Dictionary<string, TemplateItemReader>
                {
                    { ".json",
                        new TemplateItemReader
                        {
                            AsStringReader = ReadAsUtf8String,
                            Validator = NoValidation
                        }
                    },
                    { ".js", 
						new TemplateItemReader
						{
                            AsStringReader = ReadAsUtf8String,
                            Validator = NoValidation
						}
                    },
					{ ".dll",
						new TemplateItemReader
						{
							AsStringReader = NotSupportedReader	
						}
					}
                };

        /// <summary>
        /// Имя файла каталога элементов
        /// </summary>
        private const string CatalogFileName = "MetaInfoCatalog.xml";

        /// <summary>
        /// Маркер освобождения ресурсов
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Контейнер (файл) шаблона
        /// </summary>
        private readonly ZipFile _imageZipFile;
        
        // ----------

        /// <summary>
        /// Словарь объектов шаблона (ленивая загрузка)
        /// </summary>
        private IDictionary<string, TemplateItem> _items;

        /// <summary>
        /// Проверка инвариантов
        /// </summary>
        private void Invariant()
        {
            // Every public member reaches the archive through Items, so this check makes any use
            // after Dispose throw ObjectDisposedException.
            if (_disposed)
            {
                throw new ObjectDisposedException("TemplateImageView");
            }
        }

        /// <summary>
        /// Словарь контента
        /// </summary>
        private IDictionary<string, TemplateItem> Items
        {
            get
            {
                Invariant();

                // The catalog is read on first access only. If that load fails, _items stays null
                // and the next access tries again.
                if (_items == null)
                {
                    var items = new Dictionary<string, TemplateItem>();

                    // The ZipFile indexer returns null for a missing name instead of throwing,
                    // hence the check below.
                    var catalogZipEntry = _imageZipFile[CatalogFileName];

                    if (catalogZipEntry == null)
                    {
                        throw new TemplateException(String.Format("Архив не содержит файл {0}", CatalogFileName));
                    }

                    using (var ms = new MemoryStream())
                    {
                        catalogZipEntry.Extract(ms);
                        // Rewind after Extract so the serializer reads the catalog from the start.
                        ms.Position = 0;

                        var metaInfoCatalog = DeserializeMetaInfoCatalog(ms);

                        // Only entries listed in the catalog become items. Other archive entries
                        // cannot be reached by name.
                        foreach (var info in metaInfoCatalog.MetaInfo)
                        {
                            var entry = _imageZipFile[info.FileName];

                            if (entry == null)
                            {
                                throw new TemplateException(String.Format("Архив не содержит файл {0}",
                                                      info.FileName));
                            }

                            // The reader is chosen by the extension of the listed file name, while
                            // the item is keyed by MetaInfoName.
                            var itemReader = GetItemReader(info);

                            var item = new TemplateItem(info.MetaInfoName, itemReader, entry);

                            // A repeated MetaInfoName makes Add throw, which aborts the whole
                            // load.
                            items.Add(info.MetaInfoName, item);
                        }
                    }

                    // Assigned only after every listed entry has resolved, so a failed load never
                    // leaves a partial dictionary behind.
                    _items = items;
                }

	            return _items;
            }
        }

        private TemplateItemReader GetItemReader(MetaInfo metaInfo)
        {
            TemplateItemReader itemReader;

            // Lower-casing makes .JSON match .json. A catalog entry without FileName throws
            // NullReferenceException here.
            return ReadersByExtensions.TryGetValue(Path.GetExtension(metaInfo.FileName.ToLower()), out itemReader)
                       ? itemReader
                       : DefaultReader;
        }

        private static MetaInfoCatalog DeserializeMetaInfoCatalog(Stream itemStream)
        {
            var serializer = new XmlSerializer(typeof(MetaInfoCatalog));

            // Disposing the reader also closes the extraction stream, which is not used
            // afterwards.
            using (TextReader catalogStream = new StreamReader(itemStream, Encoding.UTF8))
            {
                return serializer.Deserialize(catalogStream) as MetaInfoCatalog;
            }
        }

        /// <summary>
        /// Представить содержимое элемента как строку 
        /// </summary>
        /// <param name="name">Имя элемента</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException">
        /// Если содержимое элемента не может быть представлено как строка
        /// </exception>
        /// <exception cref="TemplateException">
        /// Если содержимое элемента не проходит проверку (например xml-схему)
        /// </exception>
        public string GetStringItem(string name)
        {
            TemplateItem item;
            // An unknown name gives an empty string, the same result as an item with empty
            // content.
            if (Items.TryGetValue(name, out item))
            {
                // Reading and validation run again on every call; only the extracted bytes are
                // cached.
                return item.GetAsString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Представить текстовое содержимое элемента как поток
        /// </summary>
        /// <param name="name">Имя элемента</param>
        /// <remarks>
        /// Ответственность за закрытие потока - вызывающего объекта
        /// </remarks>
        public Stream GetStreamItem(string name)
        {
            TemplateItem item;
            // An unknown name gives null here, unlike GetStringItem.
            if (Items.TryGetValue(name, out item))
            {
                // Each call returns a new stream that the caller must dispose.
                return item.GetAsStream();
            }
            return null;
        }

        /// <summary>
        /// Представить список доступных имен элементов
        /// </summary>
        public string[] AvailableItems
        {
            // A snapshot array of item names. Reading it loads the catalog if that has not
            // happened yet.
            get { return Items.Keys.ToArray(); }
        }


        // -- Helpers

        private static object ReadAsUtf8String(Stream stream, string itemName)
        {
            // StreamReader still honours a byte order mark if one is present.
            var encoding = Encoding.UTF8;

            using (var stringReader = new StreamReader(stream, encoding, true, 1024, true))
            {
                return stringReader.ReadToEnd();
            }
        }

        /// <summary>
        /// Used for .dll items. Reading one as a string always throws before the validator is
        /// reached, so their missing Validator is never called. Such items are still available
        /// through GetStreamItem.
        /// </summary>
        private static object NotSupportedReader(Stream arg, string itemName)
        {
            throw new NotSupportedException(
                string.Format("Элемент шаблона '{0}' не может быть представлен в виде string", itemName));
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="stream">Входной поток</param>
        /// <remarks>
        /// Опасность: в ImageSource ожидается ранняя загрузка, а не ленивая-как-получится,
        /// поэтому мы копируем поток на то время, пока никто не считал наши данные
        /// (Можно было бы относить ответственность на вызывающий объект,
        /// но эта другая ситуация по сравнению с тем когда ImageSource был ответственным)
        /// </remarks>
        public TemplateImageView(Stream stream)
        {
            // The input is copied from its current position into memory, so the caller may close
            // its stream once the constructor returns. ZipFile reads entries lazily from this
            // copy.
            var copyStream = new MemoryStream();
            stream.CopyTo(copyStream);
            copyStream.Position = 0;

            // Entry names are decoded with code page 866. The catalog and item contents are read
            // as UTF-8 separately.
            _imageZipFile = ZipFile.Read(copyStream, new ReadOptions
                                                         {
                                                             Encoding = Encoding.GetEncoding(866)
                                                         });
        }

        private static void ValidateXml(object obj)
        {
            var xml = obj as string;
            if (string.IsNullOrEmpty(xml))
            {
                return;
            }

            var xmlText = xml.TrimStart();

            // Unlike TemplateImage, text that does not start with '<' is rejected rather than
            // skipped. Null or empty content is still accepted.
            if (string.IsNullOrEmpty(xmlText) || xmlText[0] != '<')
            {
                throw new TemplateException("Элемент шаблона не является xml");
            }

            try
            {
                // Parsed only to prove the text is well-formed. The tree is discarded.
                XElement.Parse(xml);
            }
            catch (System.Xml.XmlException ex)
            {
                throw new TemplateException("Элемент шаблона не является валидным xml", ex);
            }
        }

        private static void NoValidation(object data)
        {
            // заглушка для случаев когда данные не должны быть проверяемыми (например JS, JSON и CSS)
        }
        
        

        /// <summary>
        /// Освобождение неуправляемых ресурсов
        /// </summary>
        public void Dispose()
        {
            // Repeated calls to Dispose are ignored.
            if (_disposed)
            {
                return;
            }

            if (_imageZipFile != null)
            {
                _imageZipFile.Dispose();
            }

            // From here on Invariant makes every member throw, even for items whose bytes are
            // already cached.
            _disposed = true;
        }

        /// <summary>
        /// Внутренний класс-помошник для операций чтения контекста шаблона
        /// </summary>
        private class TemplateItemReader
        {
            /// <summary>
            /// Проверяет данные на соответствие внутренней логике формата типа
            /// </summary>
            public Action<object> Validator { get; set; }
            
            /// <summary>
            /// Читает данные как строку
            /// </summary>
            public Func<Stream, string, object> AsStringReader { get; set; }
        }

        /// <summary>
        /// Внутренний класс-помошник для работы с объектами шаблона
        /// </summary>
        private class TemplateItem
        {
            /// <summary>
            /// Имя объекта
            /// </summary>
            private readonly string _itemName;

            /// <summary>
            /// Занчиение
            /// </summary>
            private readonly TemplateItemReader _reader;
            
            private ZipEntry _item;
            private MemoryStream _memoryStream;

            /// <summary>
            /// The entry is extracted once, on first use. After that the ZipEntry reference is
            /// dropped and later calls only rewind the cached bytes.
            /// </summary>
            private MemoryStream MemoryStream
            {
                get
                {
                    if (_memoryStream == null)
                    {
                        var stream = new MemoryStream();
                        // Extraction reads from the parent ZipFile, so that file must still be
                        // open on first access.
                        _item.Extract(stream);

                        _memoryStream = stream;
                        _item = null;
                    }

                    // Rewound on every access because each reader consumes the stream to its end.
                    _memoryStream.Position = 0;
                    return _memoryStream;
                }
            }

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="itemName">Имя объекта</param>
            /// <param name="reader">Тип объекта</param>
            /// <param name="item">Содержимое объекта</param>
            public TemplateItem(string itemName, TemplateItemReader reader, ZipEntry item)
            {
                _itemName = itemName;
                _reader = reader;
                _item = item;
            }

            public string GetAsString()
            {
                var result = _reader.AsStringReader(MemoryStream, _itemName);

                var asString = result as string;
                // A reader that returns a non-string object is rejected. A null result reaches the
                // validator as null.
                if (result != null && asString == null)
                {
                    throw new NotSupportedException(string.Format("Элемент шаблона '{0}' не может быть представлен в виде string", _itemName));
                }
                // Validation runs after reading, so an invalid item throws TemplateException and
                // no text is returned.
                _reader.Validator(asString);
                return asString;
            }
            
            public Stream GetAsStream()
            {
                var stream = new MemoryStream();
                // Copying starts from the rewound position, so the copy holds the whole item.
                MemoryStream.CopyTo(stream);

                stream.Position = 0;

                return stream;
            }
        }
    }
}
