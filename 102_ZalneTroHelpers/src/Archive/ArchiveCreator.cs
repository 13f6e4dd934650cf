/*
 * Wraps a System.IO.Compression ZipArchive over a caller-supplied stream so entries can be looked
 * up, copied out, added and finally written to another stream. One of the Create or CreateSync
 * methods must run first. Every other operation goes through IsOperationAvailable, which throws if
 * no archive is open. SaveArchiveToStream disposes the ZipArchive to flush it into the backing
 * stream and then copies that stream out; after that, only saving again, closing or disposing is
 * allowed. Only the stream given to the first Create overload is disposed with this object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Helper.Static.Common.Stream;

using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Models;
using ZalneTro.Abstractions.Temp;

namespace ZalneTro.Helpers.Archive
{
	internal class ArchiveCreator : IArchiveCreator
	{
		private ZipArchive _zipArchive;

		private Stream _tempStreamOfArchive;

		/// <summary>
		/// Set by SaveArchiveToStream once the ZipArchive has been disposed and written;
		/// IsOperationAvailable then rejects reads and writes.
		/// </summary>
		private bool _isArchiveDispose;

		private bool _isArchiveStreamNew;

		private readonly ITempManager _tempManager;

		public ArchiveCreator(ITempManager tempManager)
		{
			_tempManager = tempManager;
		}

		public Task Create(Encoding entryNameEncoding, Stream sourceToSaveStream)
		{
			_isArchiveStreamNew = true;
			_tempStreamOfArchive = sourceToSaveStream;
			// Update mode lets entries be both added and read on an empty stream. leaveOpen is
			// true, so disposing the ZipArchive at save time keeps the backing stream usable for
			// the copy in SaveArchiveToStream.
			_zipArchive = new ZipArchive(_tempStreamOfArchive, ZipArchiveMode.Update, true, entryNameEncoding);
			return Task.CompletedTask;
		}

		public Task Create(Stream existArchive, Encoding entryNameEncoding, bool readOnly)
		{
			_tempStreamOfArchive = existArchive;
			// readOnly selects Read mode, in which CreateEntry in LoadTo throws.
			// _isArchiveStreamNew is left unchanged, so existArchive stays open after Dispose for
			// the caller who owns it.
			_zipArchive = new ZipArchive(existArchive, readOnly ? ZipArchiveMode.Read : ZipArchiveMode.Update, true, entryNameEncoding);

			return Task.CompletedTask;
		}

		public void CreateSync(Stream existArchive, Encoding entryNameEncoding, bool readOnly)
		{
			_tempStreamOfArchive = existArchive;
			_zipArchive = new ZipArchive(existArchive, readOnly ? ZipArchiveMode.Read : ZipArchiveMode.Update, true, entryNameEncoding);
		}

		public bool CheckContentExist(string entryFullName)
		{
			IsOperationAvailable();
			return _zipArchive.Entries.Any(FindByNamePredicate(entryFullName));
		}

		public Task GetStream(string entryFullName, Stream resStream)
		{
			IsOperationAvailable();
			var findedEntry = _zipArchive.Entries.FirstOrDefault(FindByNamePredicate(entryFullName));
			if (findedEntry == null)
				throw new ArgumentException($"Единица архива с именем [{entryFullName}] не была найдена в архиве!");

			return GetStream(findedEntry, resStream);
		}

		public void GetStreamSync(string entryFullName, Stream resStream)
		{
			IsOperationAvailable();
			var findedEntry = _zipArchive.Entries.FirstOrDefault(FindByNamePredicate(entryFullName));
			if (findedEntry == null)
				throw new ArgumentException($"Единица архива с именем [{entryFullName}] не была найдена в архиве!");

			GetStreamSync(findedEntry, resStream);
		}

		public Task GetFirstEntity(Stream resStream)
		{
			IsOperationAvailable();
			// Entries follows archive order, so this takes the first stored entry; an archive with
			// no entries throws ArgumentException.
			var findedEntry = _zipArchive.Entries.FirstOrDefault();
			if (findedEntry == null)
				throw new ArgumentException($"В переданном архиве не найдено данных!");

			return GetStream(findedEntry, resStream);
		}

		public void GetFirstEntitySync(Stream resStream)
		{
			IsOperationAvailable();
			var findedEntry = _zipArchive.Entries.FirstOrDefault();
			if (findedEntry == null)
				throw new ArgumentException($"В переданном архиве не найдено данных!");

			GetStreamSync(findedEntry, resStream);
		}

		public async Task LoadTo(string entryFullName, Stream entryContent)
		{
			if (entryContent == null)
				throw new ArgumentException(nameof(entryContent));
			if (string.IsNullOrEmpty(entryFullName))
				throw new ArgumentException(nameof(entryFullName));

			IsOperationAvailable();

			var newEntry = _zipArchive.CreateEntry(entryFullName);
			// Rewinds a seekable source so the whole content is copied even if the caller left it
			// positioned at the end after writing.
			entryContent.SeekToBeginIfCan();

			await using var newEntryStream = newEntry.Open();
			await entryContent.CopyToAsync(newEntryStream);
		}

		public async Task SaveArchiveToStream(Stream outStream)
		{
			// Passes false so a repeated save still works after the first save has already
			// disposed the archive.
			IsOperationAvailable(false);
			// Disposing the ZipArchive in Update mode writes the entries and central directory
			// into _tempStreamOfArchive; without this step the copied bytes would not form a
			// complete zip.
			_zipArchive?.Dispose();
			_isArchiveDispose = true;

			_tempStreamOfArchive.SeekToBeginIfCan();

			await _tempStreamOfArchive.CopyToAsync(outStream);
		}

		public int GetEntryCount()
		{
			return _zipArchive.Entries.Count;
		}

		public void CloseArchive()
		{
			IsOperationAvailable(false);
			_zipArchive?.Dispose();
		}

		public async ValueTask DisposeAsync()
		{
			_zipArchive?.Dispose();

			if (_isArchiveStreamNew && _tempStreamOfArchive != null)
				await _tempStreamOfArchive.DisposeAsync();
		}

		public void Dispose()
		{
			_zipArchive?.Dispose();

			if (_isArchiveStreamNew)
				_tempStreamOfArchive?.Dispose();
		}

		private void IsOperationAvailable(bool checkDispose = true)
		{
			if (_zipArchive == null)
				throw new NotSupportedException("Зип архив не был инициализирован заранее!");

			if (checkDispose && _isArchiveDispose)
				throw new NotSupportedException("Архив уже был считан! Далее возможно только повторное сохранение!");
		}

		private async Task GetStream(ZipArchiveEntry archiveEntry, Stream resStream)
		{
			// Copies into resStream from its current position onward and then rewinds it, so with
			// a fresh temp stream the result is exactly the entry content, ready to read.
			await using var tempEntryStream = archiveEntry.Open();
			await tempEntryStream.CopyToAsync(resStream);
			resStream.SeekToBeginIfCan();
		}

		private void GetStreamSync(ZipArchiveEntry archiveEntry, Stream resStream)
		{
			using var tempEntryStream = archiveEntry.Open();
			tempEntryStream.CopyTo(resStream);
			resStream.SeekToBeginIfCan();
		}

		private Func<ZipArchiveEntry, bool> FindByNamePredicate(string entryName)
		{
			// string.Equals here is ordinal and case-sensitive, so "Dir/a.xml" does not match
			// "dir/a.xml". Directory separators must also match the stored FullName exactly.
			return (q) => q.FullName.Equals(entryName);
		}

		public async Task<List<StreamWithName>> GetUnpackFilesAsync()
		{
			var resultList = new List<StreamWithName>();
			foreach (var entry in _zipArchive.Entries)
			{
				// Each entry gets its own temp file stream, which the temp manager disposes, not
				// this archive.
				var tempStreamThis = _tempManager.CreateStream();
				await GetStream(entry.FullName, tempStreamThis);

				resultList.Add(new StreamWithName()
				{
					Name = entry.FullName,
					Stream = tempStreamThis
				});
			}

			return resultList;
		}
	}
}
