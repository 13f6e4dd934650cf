/*
 * Reopens a zip archive's stream with a chosen encoding for entry names.
 */
using System.IO.Compression;
using System.Text;
using Helper.Interfaces.Zip.Support;
using Helper.Zip.Model;
using Helper.Static.Common.Stream;

namespace ExternalService.Services.Extensions
{
  public static class ZipArchiveExtensions
  {
    public static IZipIArchiveSourceInfo WithEncoding(this IZipIArchiveSourceInfo zip, Encoding encoding)
    {
      // Rewinds the stream and opens a new update-mode archive on it, leaving the stream open;
      // update mode needs a readable, writable and seekable stream.
      zip.ZipArchiveSavedStream.SeekToBeginIfCan();
      return new ZipIArchiveSourceInfo
      {
        ZipArchiveSavedStream = zip.ZipArchiveSavedStream,
        ZipArchiveInfo = new ZipArchive(zip.ZipArchiveSavedStream, ZipArchiveMode.Update, true, encoding)
      };
    }
  }
}
