/*
 * Turns an archived stream into a plain content stream held in a temp file. A zip must hold
 * exactly one entry, a gzip stream is decompressed, and any other ArchiveType is copied unchanged.
 * Reading starts from the beginning of the input, and a seekable input gets its original position
 * back afterwards. The sync and async paths mirror each other, calling the factory's sync or async
 * members.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Helper.Static.Common.Stream;

using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Temp;

namespace ZalneTro.Helpers.Archive
{
	internal class ArchiveUnpackerLite : IArchiveUnpackerLite
	{
		private readonly ITempManager _tempManager;
		private readonly IArchiveFactory _archiveFactory;

		public ArchiveUnpackerLite(ITempManager tempManager, IArchiveFactory archiveFactory)
		{
			_tempManager = tempManager;
			_archiveFactory = archiveFactory;
		}

		public async Task<Stream> ExtractFromArchive(Stream existArchive, ArchiveType archiveType)
		{
			// Saved so the caller's read position survives the rewind below: a stream at position
			// 120 is read from 0 and set back to 120.
			var curPosition = existArchive.Position;
			existArchive.SeekToBeginIfCan();
			// The result lives in a temp file registered with the scope's temp manager, so it is
			// disposed, and its file deleted, when that manager is disposed.
			var resStream = _tempManager.CreateStream();
			switch (archiveType)
			{
				case ArchiveType.Zip:
					await GetZipStreamAsync(existArchive, resStream);
					break;
				case ArchiveType.GZip:
					await GetGZipStreamAsync(existArchive, resStream);
					break;
				default:
					await existArchive.CopyToAsync(resStream);
					break;
			}
			if (existArchive.CanSeek)
				existArchive.Position = curPosition;
			return resStream;
		}

		public Stream ExtractFromArchiveSync(Stream existArchive, ArchiveType archiveType)
		{
            var curPosition = existArchive.Position;
            existArchive.SeekToBeginIfCan();
            var resStream = _tempManager.CreateStream();
            switch (archiveType)
            {
                case ArchiveType.Zip:
                    GetZipStream(existArchive, resStream);
                    break;
                case ArchiveType.GZip:
                    GetGZipStream(existArchive, resStream);
                    break;
                default:
                    existArchive.CopyTo(resStream);
                    break;
            }
            if (existArchive.CanSeek)
                existArchive.Position = curPosition;
            return resStream;
        }

		private async Task GetZipStreamAsync(Stream existArchive, Stream resStream)
		{
			// Opened read-only through the factory, so disposing zip at the end of this method
			// leaves existArchive open for the position restore in ExtractFromArchive.
			await using var zip = await _archiveFactory.Create(existArchive, readOnly: true);
			// Zero entries and two or more entries both throw here, before anything is written to
			// resStream.
			if (zip.GetEntryCount() != 1)
				throw new ArgumentException($"В переданном архиве найдено больше 1 единицы данных!");

			await zip.GetFirstEntity(resStream);
		}

		private void GetZipStream(Stream existArchive, Stream resStream)
		{
			using var zip = _archiveFactory.CreateSync(existArchive, readOnly: true);
			if (zip.GetEntryCount() != 1)
				throw new ArgumentException($"В переданном архиве найдено больше 1 единицы данных!");

			zip.GetFirstEntitySync(resStream);
		}

		private void GetGZipStream(Stream existArchive, Stream resStream)
		{
			_archiveFactory.GzipDecompressSync(existArchive, resStream);
		}

		private async Task GetGZipStreamAsync(Stream existArchive, Stream resStream)
		{
			await _archiveFactory.GzipDecompress(existArchive, resStream);
		}
	}
}
