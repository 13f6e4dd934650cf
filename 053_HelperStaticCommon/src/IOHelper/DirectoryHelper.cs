/*
 * Probes whether files are free to open, then deletes or copies them once they are, retrying with
 * sleeps between probes; it also sums file sizes. CopyFileWithAndCheck chains a probe loop on the
 * source, CopyToSomeFolder and a second probe loop on the copy.
 */
using System.IO;
using System.Linq;
using System.Threading;

namespace Helper.Static.Common.IOHelper;

public static class DirectoryHelper
{
    public static bool CheckFileToRead(string pathToFile)
    {
        try
        {
            // Asking for write access makes read-only files and files held by another process
            // report false. A missing path raises FileNotFoundException, which is an IOException,
            // so it gives false too; access-denied errors propagate.
            File.Open(pathToFile, FileMode.Open, FileAccess.ReadWrite).Dispose();
            return true;
        }
        catch (IOException)
        {
            return false;
        }
    }

    public static void DeleteFilesWithCheck(string pathToFile)
    {
        // A locked file is skipped silently, and the caller cannot tell that it was not deleted.
        if (!File.Exists(pathToFile)) return;
        if (CheckFileToRead(pathToFile))
            File.Delete(pathToFile);
    }

    public static string CopyFileWithAndCheck(string pathToSource, string pathOfDestiny)
    {
        if (!WaitThatCanBeRead(pathToSource, 5))
            throw new Exception("Ошибка при копировании файла,возможно он занят");

        var newPath = CopyToSomeFolder(pathToSource, pathOfDestiny);

        if (!WaitThatCanBeRead(newPath, 5))
            throw new Exception("Ошибка при копировании файла,возможно он занят");

        return newPath;
    }

    public static bool WaitThatCanBeRead(string pathOfFile, int tryCount)
    {
        do
        {
            // Each failed probe costs one try plus a 3-second sleep, the last included, so with 5
            // tries a busy file blocks about 15 seconds before returning false.
            if (!CheckFileToRead(pathOfFile))
            {
                tryCount--;
                Thread.Sleep(TimeSpan.FromSeconds(3));
            }
            else
            {
                return true;
            }
        } while (tryCount != 0);

        return false;
    }

    public static string CopyToSomeFolder(string pathtoSourceExcelFile, string destinyPath)
    {
        var nameOfFile = Path.GetFileName(pathtoSourceExcelFile);
        var copyTo = Path.Combine(destinyPath, nameOfFile);
        try
        {
            var issucces = false;
            var sourceGoogle = 0;
            do
            {
                if (!CheckFileToRead(pathtoSourceExcelFile))
                {
                    // The copy gives up on the 11th failed probe, after about 55 seconds of
                    // 5-second sleeps; File.Copy overwrites any destination file with the same
                    // name.
                    sourceGoogle++;
                    Thread.Sleep(TimeSpan.FromSeconds(5));
                    if (sourceGoogle > 10) throw new Exception("Исходный файл не доступен для чтения " + pathtoSourceExcelFile);
                }
                else
                {
                    issucces = true;
                    File.Copy(pathtoSourceExcelFile, copyTo, true);
                }
            } while (!issucces);

            return copyTo;
        }
        catch (Exception e)
        {
            // Every failure, including the give-up above, is rethrown as a plain Exception with
            // the file name and message, without the original as inner exception.
            throw new Exception($"Ошибка при копировании файла [{nameOfFile}] [{e.Message}]");
        }
    }

    public static long GetDirectorySize(string folderPath)
    {
        try
        {
            var d = new DirectoryInfo(folderPath);
            return d.EnumerateFiles("*", SearchOption.AllDirectories)
                .Sum(fi => fi.Length);
        }
        catch
        {
            // Any error, such as a missing folder or a denied subfolder, yields 0 rather than a
            // partial sum.
            return 0;
        }
    }

    public static long GetFilesSize(IEnumerable<string> pathsToFile)
    {
        try
        {
            return pathsToFile.Sum(pathToFile =>
            {
                var fi = new FileInfo(pathToFile);
                return fi.Length;
            });
        }
        catch
        {
            // A single missing file makes FileInfo.Length throw, so the whole sum becomes 0.
            return 0;
        }
    }
}
