/*
 * Negative NUnit tests for loading incoming document-flow containers from malformed archives in a
 * test-data folder. Each test sets only the archive name on the shared ContainerInfo and calls
 * GetContainerAsync, which opens that file and passes it to the resolved IContainerLoader. A test
 * then either checks that a particular exception escapes loading or checks a field of the returned
 * container. InitTest runs before every test and rebuilds the ContainerInfo, so a name set by one
 * test never carries into the next.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Departments.FNS.DocFlow;
using ZalneTro.Departments.FNS.DocFlow.Declaration;
using ZalneTro.PackageDescription;
using WebModuleSystem.UnitTests.Base;
using WebModuleSystem.UnitTests.ContainerInfos;

namespace WebModuleSystem.UnitTests.Regulation.TestContainerParsers.NegativeTests
{
    /// <summary>
    /// Класс методов для проверки парсинга контейнера с ошибками
    /// </summary>
    internal class TestContainerParserNegative : BaseInitRegulation
    {
        /// <summary>
        /// Часть пути с данными, необходимыми для теста
        /// </summary>
        private string _nameOfFolder = @"Docs\Для негативных тестов";
        
        /// <summary>
        /// Основная информация, необходимая для теста
        /// </summary>
        private ContainerInfo baseContInf;
        
        /// <summary>
        /// Получение контейнера по исходным данным
        /// </summary>
        private async Task<ZalneTro.Abstractions.Container.IContainer> GetContainerAsync()
        {
            // Starts as null and is assigned inside the callback, so the returned value is set
            // only if the callback completed before ScopedServiceProvider's task finished.
            ZalneTro.Abstractions.Container.IContainer container = null;
            await ScopedServiceProvider(async q =>
            {
                // The base path is relative, so it resolves against the process's current
                // directory. A name such as "НетДок.zip" resolves to
                // ...\Reference\TestFiles\Docs\Для негативных тестов\НетДок.zip.
                var fullName = Path.Combine(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference", "TestFiles", _nameOfFolder, baseContInf.Name);
                // The loader comes from AppProvider, not from the scoped provider q passed to the
                // callback.
                var loader = AppProvider.GetService<ZalneTro.Abstractions.Container.IContainerLoader>();
                // FileMode.Open throws FileNotFoundException when the file is missing, and that is
                // the exception WithoutContainerFnsTest waits for. The using block disposes the
                // stream only after LoadContainer's task has been awaited, so the loader reads an
                // open stream.
                using (var stream = File.Open(fullName, FileMode.Open, FileAccess.ReadWrite))
                    container = await loader
                        .LoadContainer(baseContInf.Name, stream, ZalneTro.Abstractions.Enums.LoadContainerDirection.Incoming);
            });
            // A loader exception escapes through here to the calling test, and the try/catch tests
            // depend on that.
            return container;
        }
        
        /// <summary>
        /// Заполнение базовыми данным перед каждым тестом
        /// </summary>
        [SetUp]
        public async Task InitTest()
        {
            // NUnit runs this [SetUp] before every [Test], so each test gets a fresh ContainerInfo
            // and a new Package and Documents list.
            await ScopedServiceProvider(async q =>
            {
                // Both factories come from AppProvider, as the loader does in GetContainerAsync.
                IPackageFactory packageFactory = AppProvider.GetService<IPackageFactory>();
                IDocumentFactory documentFactory = AppProvider.GetService<IDocumentFactory>();
                // The Documents collection is used right after this without being created here, so
                // ContainerInfo's constructor must create it.
                baseContInf = new ContainerInfo();
                baseContInf.Package = packageFactory.Create();
                baseContInf.Package.DocFlowId = "98780d00192c42db82426db0fad0018a";
                baseContInf.Package.DocFlowType = DocFlowType.Declaration;
                baseContInf.Package.TransactionType = TransactionType.AcceptanceResultDeclarationNO;
                baseContInf.Package.Sender = new Subject
                {
                    Id = "7707",
                    Type = "налоговыйОрган"
                };
                baseContInf.Package.SpecialOperator = new Subject
                {
                    Id = "1AL",
                    Type = "спецоператор"
                };
                baseContInf.Package.Receiver = new Subject
                {
                    Id = "1AL-LES",
                    Type = "абонент"
                };
                // Two documents are added in order, so index 0 is the "unknown" one and index 1 is
                // the "xml" one.
                IDocument doc = documentFactory.Create(DocumentType.Declaration);
                doc.IdDoc = "107e9ef36ef24d06a6075361c9c492b9";
                doc.ContentType = "unknown";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "NO_NDS_7707_7707_5003099460500301001_20160707_24cbce1a-3a36-480c-8ach-ee5238v10700.xml";
                baseContInf.Documents.Add(doc);
                doc = documentFactory.Create(DocumentType.Declaration);
                doc.IdDoc = "c03e7627c9614c67b5776d79f4b13003";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "KV_NONDS_5003099460500301001_5003099460500301001_7707_20200211_6855916816ce45688f6178c4f9f76fe7.xml";
                baseContInf.Documents.Add(doc);
            });
        }
        
        /// <summary>
        /// Тест контейнера без описания пакета
        /// </summary>
        [Test]
        public async Task WithoutPackageDescriptionFnsTest_04_06()
        {
            // This pattern repeats in the exception tests. If loading succeeds, Assert.Fail throws
            // NUnit's AssertionException. The catch does not match that type, so the test fails;
            // it passes only when the expected exception type escapes loading.
            try
            {
                baseContInf.Name = "БезPackageDescriptionFNS_7707_1AL-LES_61558b38214b44dcaf9c7a2af720a79d_01_04_06.zip";
                await GetContainerAsync();
                Assert.Fail("Не вызвано исключение при отсутствии packageDescription");
            }
            catch (ArgumentException)
            {
                return;
            }
        }
        
        /// <summary>
        /// Тест контейнера без файла основного сообщения
        /// </summary>
        [Test]
        public async Task WithoutDocFileFnsTest_04_06()
        {
            baseContInf.Name = "НетДокFNS_7707_1AL-LES_61558b38214b44dcaf9c7a2af720a79d_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            // Index 1 is the second document of the loaded container, not of baseContInf. The test
            // expects a missing message file to leave Content null rather than throw.
            Assert.IsNull(container.Documents[1].Content, "Док 2 не null");
        }
        
        /// <summary>
        /// Тест контейнера с недействительнтм значением Bool
        /// </summary>
        [Test]
        public async Task InvalidBoolValueFnsTest_04_06()
        {
            try
            {
                baseContInf.Name = "НедействительноеЗначениеBoolFNS_01_04_06.zip";
                await GetContainerAsync();
                Assert.Fail("Не вызвано исключение при недействительном значении Bool");
            }
            catch (InvalidOperationException)
            {
                return;
            }
        }

        /// <summary>
        /// Тест контейнера со сжатым документом
        /// </summary>
        [Test]
        public async Task DocCompressFnsTest_04_06()
        {
            baseContInf.Name = "СжатFNS_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            // Passes only when the loaded second document reports IsDocCompress as false, even
            // though the archive holds a compressed document.
            Assert.IsFalse(container.Documents[1].IsDocCompress, "Не разжимается");
        }

        /// <summary>
        /// Тест контейнера с зашифрованным документом
        /// </summary>
        [Test]
        public async Task DocEncryptedFnsTest_04_06()
        {
            baseContInf.Name = "ЗашифрованFNS_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            // Same rule as the compression test: the loaded flag must be false for the encrypted
            // document.
            Assert.IsFalse(container.Documents[1].IsDocEncrypted, "Не расшифровывается");
        }

        /// <summary>
        /// Тест контейнера без идентификатора документа
        /// </summary>
        [Test]
        public async Task WithoutIdDocFnsTest_04_06()
        {
            baseContInf.Name = "БезИндДокFNS_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            Assert.IsNull(container.Documents[1].IdDoc, "Id документа не null при его отсутствии");
        }

        /// <summary>
        /// Тест контейнера без идентификатора документооборота
        /// </summary>
        [Test]
        public async Task WithoutIdDocFlowFnsTest_04_06()
        {
            baseContInf.Name = "БезИндДокОборотаFNS_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            Assert.IsNull(container.Package.DocFlowId, "Id документоборота не null при его отсутствии");
        }

        /// <summary>
        /// Тест контейнера без имени типа документооборота
        /// </summary>
        [Test]
        public async Task WithoutNameDocFlowFnsTest_04_06()
        {
            baseContInf.Name = "БезИмениТипаДокОборотаFNS_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            // The message says the flow type must be found by Id when the name is absent; the
            // counterpart test below covers a missing code.
            Assert.IsTrue(container.Package.DocFlowType == DocFlowType.Declaration, "Не находит тип документооборота по Id");
        }

        /// <summary>
        /// Тест контейнера с повтором
        /// </summary>
        [Test]
        public async Task FnsTest_04_06()
        {
            baseContInf.Name = "ПовторFNS_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            // The assertion and message repeat the missing-DocFlowId check, so loading this
            // archive must leave DocFlowId null.
            Assert.IsNull(container.Package.DocFlowId, "Id документоборота не null при его отсутствии");
        }

        /// <summary>
        /// Тест контейнера без кода типа документооборота
        /// </summary>
        [Test]
        public async Task WithoutCodeDocFlowFnsTest_04_06()
        {
            baseContInf.Name = "БезКодаТипаДокОборотаFNS_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            Assert.IsTrue(container.Package.DocFlowType == DocFlowType.Declaration, "Не находит тип документооборота по имени");
        }

        /// <summary>
        /// Тест контейнера без типа документооборота
        /// </summary>
        [Test]
        public async Task WithoutDocFlowTypeFnsTest_04_06()
        {
            try
            {
                baseContInf.Name = "БезТипаДокОборотаFNS_01_04_06.zip";
                await GetContainerAsync();
                Assert.Fail("Не вызвано исключение при отсутствии типа док");
            }
            catch (ArgumentNullException)
            {
                return;
            }
        }

        /// <summary>
        /// Тест контейнера без документа
        /// </summary>
        [Test]
        public async Task WithoutContainerFnsTest_04_06()
        {
            try
            {
                baseContInf.Name = "НетДок.zip";
                await GetContainerAsync();
                Assert.Fail("Не вызвано исключене при отсутствии док");
            }
            catch (FileNotFoundException)
            {
                return;
            }
        }

        /// <summary>
        /// Тест контейнера без имени типа транзакции
        /// </summary>
        [Test]
        public async Task WithoutNameTransactionFnsTest_04_06()
        {
            baseContInf.Name = "БезИмениТипаТранзАкцFNS_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            // The expected value matches the TransactionType set in InitTest; the message says it
            // must be found by Id when the name is missing.
            Assert.IsTrue(container.Package.TransactionType == TransactionType.AcceptanceResultDeclarationNO, "Не находит тип транзакции по Id");
        }

        /// <summary>
        /// Тест контейнера без кода типа транзакции
        /// </summary>
        [Test]
        public async Task WithoutCodeTransactionFnsTest_04_06()
        {
            baseContInf.Name = "БезКодаТипаТранзАкцFNS_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            // Counterpart of the test above: with the code missing, the message says the
            // transaction type is found by name.
            Assert.IsTrue(container.Package.TransactionType == TransactionType.AcceptanceResultDeclarationNO, "Не находит тип транзакции по имени");
        }

        /// <summary>
        /// Тест контейнера без типа транзакции
        /// </summary>
        [Test]
        public async Task WithoutTransactionFnsTest_04_06()
        {
            try
            {
                baseContInf.Name = "БезТипаТранзАкцFNS_01_04_06.zip";
                await GetContainerAsync();
                Assert.Fail("Не вызвано исключение при отсутствии типа транзакции");
            }
            catch (ArgumentNullException)
            {
                return;
            }
        }
        
        /// <summary>
        /// Тест контейнера без файла подписи
        /// </summary>
        [Test]
        public async Task WithoutSignFnsTest_04_06()
        {
            baseContInf.Name = "БезФайлаПодписиFNS_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            // A second scope is opened. CheckSign takes the loaded container, and its result's
            // Count must be zero for an archive with no signature file.
            await ScopedServiceProvider(async q =>
            {
                // ICheckSignManager is resolved from the scoped provider q, unlike the loader and
                // factories, which come from AppProvider.
                Assert.Zero((await q.GetService<ICheckSignManager>().CheckSign(container)).Count);
            });
        }

        /// <summary>
        /// Тест контейнера без имени типа документа
        /// </summary>
        [Test]
        public async Task WithoutNameDocTypeFnsTest_04_06()
        {
            baseContInf.Name = "БезИмениТипаДокFNS_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            // The expected type here is AcceptanceQuittance, not the Declaration type given to
            // both documents in InitTest, because this checks the loaded container's second
            // document.
            Assert.IsTrue(container.Documents[1].DocumentType == DocumentType.AcceptanceQuittance, "Не находит тип документа по Id");
        }

        /// <summary>
        /// Тест контейнера без кода типа документа
        /// </summary>
        [Test]
        public async Task WithoutCodeDocTypeFnsTest_04_06()
        {
            baseContInf.Name = "БезКодаТипаДокFNS_01_04_06.zip";
            ZalneTro.Abstractions.Container.IContainer container = await GetContainerAsync();
            // Same expected document type as the test above; here the message says it is found by
            // name because the code is missing.
            Assert.IsTrue(container.Documents[1].DocumentType == DocumentType.AcceptanceQuittance, "Не находит тип документа по имени");
        }
        
        /// <summary>
        /// Тест контейнера без типа документа
        /// </summary>
        [Test]
        public async Task WithoutDocTypeFnsTest_04_06()
        {
            try
            {
                baseContInf.Name = "БезТипаДокFNS_01_04_06.zip";
                await GetContainerAsync();
                Assert.Fail("Не вызвано исключение при отсутствии типа документа");
            }
            catch (ArgumentNullException)
            {
                return;
            }
        }
        
        /// <summary>
        /// Тест контейнера без атрибута ФормВерсия при вложении ТекстовыйДокумент/ИзвещениеПрокуратуре
        /// </summary>
        [Test]
        public async Task WithoutFormatVersionDocTypeFnsTest_04_06()
        {
            try
            {
                baseContInf.Name = "БезВерсииФорматаFNS_01_04_06.zip";
                await GetContainerAsync();
                Assert.Fail("Не вызвано исключение при отсутствии типа формата");
            }
            catch (Exception e) when (!(e is AssertionException))
            {
                return;
            }
        }
        
        /// <summary>
        /// Тест контейнера с недействительной версией контейнера у вложения ТекстовыйДокумент/ИзвещениеПрокуратуре
        /// </summary>
        [Test]
        public async Task InvalidVersionDocTypeFnsTest_04_06()
        {
            try
            {
                baseContInf.Name = "НедействительнаяВерсияFNS_01_04_06.zip";
                await GetContainerAsync();
                Assert.Fail("Не вызвано исключение при недействительном значении версии");
            }
            catch (Exception e) when (!(e is AssertionException))
            {
                return;
            }
        }
        
        /// <summary>
        /// Тест недействительного контейнера
        /// </summary>
        [Test]
        public async Task InvalidZipTest()
        {
            try
            {
                baseContInf.Name = "НедействительныйZip.zip";
                await GetContainerAsync();
                Assert.Fail("Не вызвано исключение при недействительном zip архиве");
            }
            catch (InvalidDataException)
            {
                return;
            }
        }
    }
}
