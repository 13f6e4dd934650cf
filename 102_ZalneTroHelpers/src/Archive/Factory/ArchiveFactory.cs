/*
 * Builds archive managers and performs gzip compression and decompression between streams. Every
 * Create path makes a fresh ArchiveCreator with the scope's temp manager and opens it before
 * returning, so callers receive a ready archive. Overloads without an encoding use UTF-8 for entry
 * names. A new empty archive is backed by a temp file stream that the archive disposes together
 * with itself.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;

using Helper.Static.Common.Stream;

using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Temp;

namespace ZalneTro.Helpers.Archive.Factory
{
	internal class ArchiveFactory : IArchiveFactory
	{
		private readonly ITempManager _tempManager;

		public ArchiveFactory(ITempManager tempManager)
		{
			_tempManager = tempManager;
		}

		public Task<IArchiveManager> Create()
		{
			return Create(Encoding.UTF8);
		}

		public async Task<IArchiveManager> Create(Encoding entryNameEncoding)
		{
			var archiveService = ResolveArchiveManagerInterface();

			await archiveService.Create(entryNameEncoding, _tempManager.CreateStream());
			return archiveService;
		}

		public Task<IArchiveManager> Create(Stream existArchive, bool readOnly = false)
		{
			return Create(existArchive, Encoding.UTF8, readOnly);
		}

        public IArchiveManager CreateSync(Stream existArchive, bool readOnly = false)
        {
            return CreateSync(existArchive, Encoding.UTF8, readOnly);
        }

        public async Task<IArchiveManager> Create(Stream existArchive, Encoding entryNameEncoding, bool readOnly = false)
		{
			var archiveService = ResolveArchiveManagerInterface();

			await archiveService.Create(existArchive, entryNameEncoding, readOnly);
			return archiveService;
		}

		public IArchiveManager CreateSync(Stream existArchive, Encoding entryNameEncoding, bool readOnly = false)
		{
			var archiveService = ResolveArchiveManagerInterface();

			archiveService.CreateSync(existArchive, entryNameEncoding, readOnly);
			return archiveService;
		}

		public async Task GzipCompress(Stream originalStream, Stream compressedStream)
		{
			originalStream.SeekToBeginIfCan();
			// Both streams are rewound, so compressed output overwrites compressedStream from
			// offset 0 rather than appending to it.
			compressedStream.SeekToBeginIfCan();
			// leaveOpen keeps compressedStream usable after the GZipStream is disposed at method
			// end. That disposal flushes the final gzip block and footer, so the output is
			// complete only once this task finishes.
			await using var compressor = new GZipStream(compressedStream, CompressionMode.Compress, true);
			await originalStream.CopyToAsync(compressor);
		}

		public async Task GzipDecompress(Stream compressedStream, Stream decompressedStream)
		{
			// Only the source is rewound. Decompressed bytes are written at decompressedStream's
			// current position, and that stream is not rewound afterwards.
			compressedStream.SeekToBeginIfCan();
			await using var deCompressor = new GZipStream(compressedStream, CompressionMode.Decompress, true);
			await deCompressor.CopyToAsync(decompressedStream);
		}

		public void GzipDecompressSync(Stream compressedStream, Stream decompressedStream)
		{
			compressedStream.SeekToBeginIfCan();
			using var deCompressor = new GZipStream(compressedStream, CompressionMode.Decompress, true);
			deCompressor.CopyTo(decompressedStream);
		}

		private IArchiveCreator ResolveArchiveManagerInterface()
		{
			return new ArchiveCreator(_tempManager);
		}
	}
}
