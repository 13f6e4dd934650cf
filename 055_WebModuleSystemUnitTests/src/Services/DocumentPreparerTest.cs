/*
 * Checks archive round trips on the documents of sample statistics and pension containers. The
 * test loads a container straight from file through the container loader. It then resolves the
 * archive factory, the lightweight unpacker and the temp manager, and hands them to
 * ArchiveListDocs. For each document not yet marked compressed, gzip types are compressed and
 * decompressed through temp streams and compared with the original bytes. Zip types instead get
 * their content replaced by a newly built archive, are marked compressed, and are unpacked again
 * to compare against a copy of the original.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using Microsoft.Extensions.DependencyInjection;
using WebModuleSystem.UnitTests.Base;
using NUnit.Framework;
using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Archive.Factory;
using System.IO;
using System.IO.Compression;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Temp;
using Helper.Static.Common.Stream;

namespace WebModuleSystem.UnitTests.Services
{
    class DocumentPreparerTest : BaseInitRegulation
    {
        /// <summary>
        /// Setting leaveOpen to true keeps compressedStream usable after the GZipStream is
        /// disposed. That disposal at the end of the await using writes the final gzip data, so the
        /// target must not be read before this method returns.
        /// </summary>
        public async Task GzipCompress(Stream originalStream, Stream compressedStream, 
            ITempManager tempManager)
        {
            originalStream.SeekToBeginIfCan();
            compressedStream.SeekToBeginIfCan();
            await using (var compressor = new GZipStream(compressedStream, CompressionMode.Compress, true))
                await originalStream.CopyToAsync(compressor);
        }

        /// <summary>
        /// Mirrors GzipCompress: leaveOpen set to true keeps originalStream open, and the
        /// decompressed bytes are written into decompressedStream.
        /// </summary>
        public async Task GzipDecompress(Stream originalStream, Stream decompressedStream,
            ITempManager tempManager)
        {
            originalStream.SeekToBeginIfCan();
            decompressedStream.SeekToBeginIfCan();

            await using (var deCompressor = new GZipStream(originalStream, CompressionMode.Decompress, true))
                await deCompressor.CopyToAsync(decompressedStream);
        }

        /// <summary>
        /// Works on the document objects in place. For zip documents it swaps Content and sets
        /// IsDocCompress, so a second call on the same list skips them. Documents already marked
        /// compressed, and archive types other than Gzip and Zip, are passed over.
        /// </summary>
        public async Task ArchiveListDocs(IList<IDocumentWithContent> documents, IArchiveFactory _archiveFactory, 
            ITempManager tempManager, IArchiveUnpackerLite archiveUnpackerLite)
        {
            foreach (var document in documents)
            {
                if (!document.IsDocCompress)
                {
                    if (document.DocumentType.ArchiveType ==
                        ArchiveType.Gzip)
                    {
                        // The gzip branch leaves the document itself untouched; the whole round
                        // trip runs on temp streams.
                        var StreamPack = tempManager.CreateStream();
                        await GzipCompress(document.Content, StreamPack, tempManager);

                        // After compression the packed stream's position is at its end, so it is
                        // rewound before being read back.
                        StreamPack.SeekToBeginIfCan();

                        var StreamUnpack = tempManager.CreateStream();
                        await GzipDecompress(StreamPack, StreamUnpack, tempManager);

                        // ReadFully rewinds both streams, so equal arrays mean the gzip round trip
                        // kept every byte.
                        CheckUnpack(document.Content, StreamUnpack);
                    }
                    else if (document.DocumentType.ArchiveType ==
                             ArchiveType.Zip)
                    {
                        // распакованный документ
                        var StreamUnpack = tempManager.CreateStream();
                        // This copy must be taken before Content is replaced below, because it is
                        // the only record of the original bytes for the final comparison. CopyTo
                        // starts at Content's current position.
                        document.Content.CopyTo(StreamUnpack);

                        await using (var manager = await _archiveFactory.Create())
                        {
                            // The archive is built from the document's id and its current content.
                            // It is then saved into a fresh temp stream, which becomes the
                            // document's Content.
                            await manager.LoadTo(document.IdDoc, document.Content);

                            document.Content = tempManager.CreateStream();
                            await manager.SaveArchiveToStream(document.Content);
                        }

                        // Marking the document compressed makes the outer check skip it on any
                        // later pass over the same list.
                        document.IsDocCompress = true;

                        // проверка, что это был архив
                        var StreamArchiv = tempManager.CreateStream();
                        Checkpack(document.Content, StreamArchiv);

                        // проверка, что распоковалось верно
                        var StreamDeArchive = await DeArchiveAsync(
                            document.Content, 
                            ArchiveType.Zip, 
                            tempManager, 
                            archiveUnpackerLite);
                        // Compares the copy taken before archiving with the bytes extracted from
                        // the new archive.
                        CheckUnpack(StreamUnpack, StreamDeArchive);
                    }
                }
            }
        }

        /// <summary>
        /// Asserts that the full contents of the two streams differ. ReadFully rewinds seekable
        /// streams, so their earlier positions do not matter.
        /// </summary>
        public void Checkpack(Stream before, Stream after)
        {
            var data_before = ReadFully(before);
            var data_after = ReadFully(after);


            Assert.AreNotEqual(data_before, data_after);
        }

        /// <summary>
        /// Asserts byte-for-byte equality of the two streams. NUnit compares the arrays element by
        /// element, so a difference in length also fails.
        /// </summary>
        public void CheckUnpack(Stream before, Stream after)
        {
            var data_before = ReadFully(before);
            var data_after = ReadFully(after);


            Assert.AreEqual(data_before, data_after);
        }

        /// <summary>
        /// Delegates to the unpacker, passing the archive type that tells it which format to
        /// extract.
        /// </summary>
        private async Task<Stream> DeArchiveAsync(Stream archiveStream, ArchiveType archiveType, 
            ITempManager tempManager, IArchiveUnpackerLite archiveUnpackerLite)
        {
            return await archiveUnpackerLite.ExtractFromArchive(archiveStream, archiveType);
        }

        [Test]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\StatDocs\subtype0\STAT_99-00_TEST.SELTATOR.12345678_d5ef424daf98ef65d4e0e9da4df84e88_4_5.zip")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\StatDocs\subtype0\STAT_JALMEVO.12345678_99-00_486948a0148ac453fd0332774e6de66f_4_1.zip")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Docs\PensionDocs\Сведения о труд. деятельности\PFR_010-001-000116_PFR-001_d7f74fcc4ab1c4c4ca9b9ebfae1b8546_06_01.zip")]
        public async Task TestArchiveListDocs(string pathToContainer)
        {
            // The relative path resolves against the working directory, so this assert reports a
            // missing sample file before any services are created.
            Assert.IsTrue(File.Exists(pathToContainer));

            await ScopedServiceProvider(async (provider) =>
            {
                // The bare file name is passed to the loader as the package name.
                var packName = Path.GetFileName(pathToContainer);

                var containerLoader = provider.GetService<ZalneTro.Abstractions.Container.IContainerLoader>();
                Assert.IsNotNull(containerLoader, "containerLoader = null");

                ZalneTro.Abstractions.Container.IContainer container;
                // The file is opened read-only, and the FileStream is disposed as soon as
                // LoadContainer returns.
                await using (var fs = File.Open(pathToContainer, FileMode.Open, FileAccess.Read))
                    container = await containerLoader.LoadContainer(packName, fs, LoadContainerDirection.FromSource);

                var _archiveFactory = provider.GetService<IArchiveFactory>();
                var archiveUnpackerLite = provider.GetService<IArchiveUnpackerLite>();
                var tempManager = provider.GetService<ITempManager>();

                await ArchiveListDocs(container.Documents, _archiveFactory, tempManager,  archiveUnpackerLite);
            });
        }

        /// <summary>
        /// Streams that cannot seek are copied from their current position, so one already read to
        /// its end yields an empty array.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);

            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
