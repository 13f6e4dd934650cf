// Stand-in for the Delimon.Win32.IO long-path file library (not served): File, Path, Directory and the open-mode enums
// with the members that the callers use, each handing on to System.IO.
using System.Collections.Generic;
using System.Text;

namespace Delimon.Win32.IO
{
    public enum FileMode
    {
        CreateNew = 1,
        Create = 2,
        Open = 3,
        OpenOrCreate = 4,
        Truncate = 5,
        Append = 6
    }

    public enum FileAccess
    {
        Read = 1,
        Write = 2,
        ReadWrite = 3
    }

    /// <summary>
    /// Each path goes to System.IO unchanged, so this stub has no long-path handling of its own,
    /// unlike Delimon.Win32.IO, whose purpose is to reach paths longer than the usual Windows path
    /// limit.
    /// </summary>
    public static class File
    {
        public static bool Exists(string path) => System.IO.File.Exists(path);

        public static System.IO.FileStream Open(string path, FileMode mode) =>
            System.IO.File.Open(path, (System.IO.FileMode)mode);

        public static System.IO.FileStream Open(string path, FileMode mode, FileAccess access) =>
            System.IO.File.Open(path, (System.IO.FileMode)mode, (System.IO.FileAccess)access);

        public static System.IO.FileStream Create(string path) => System.IO.File.Create(path);

        public static void Delete(string path) => System.IO.File.Delete(path);

        public static void AppendAllText(string path, string contents) => System.IO.File.AppendAllText(path, contents);

        public static string ReadAllText(string path) => System.IO.File.ReadAllText(path);

        public static string[] ReadAllLines(string path, Encoding encoding) => System.IO.File.ReadAllLines(path, encoding);

        public static void WriteAllLines(string path, IEnumerable<string> contents, Encoding encoding) =>
            System.IO.File.WriteAllLines(path, contents, encoding);
    }

    public static class Path
    {
        public static string Combine(string path1, string path2) => System.IO.Path.Combine(path1, path2);

        public static string GetFileName(string path) => System.IO.Path.GetFileName(path);

        public static string GetFileNameWithoutExtension(string path) => System.IO.Path.GetFileNameWithoutExtension(path);

        public static string GetExtension(string path) => System.IO.Path.GetExtension(path);

        public static string GetDirectoryName(string path) => System.IO.Path.GetDirectoryName(path);

        public static string GetFullPath(string path) => System.IO.Path.GetFullPath(path);

        public static string GetPathRoot(string path) => System.IO.Path.GetPathRoot(path);

        public static string GetTempPath() => System.IO.Path.GetTempPath();

        public static string GetTempFileName() => System.IO.Path.GetTempFileName();
    }

    public static class Directory
    {
        public static void CreateDirectory(string path) => System.IO.Directory.CreateDirectory(path);
    }

    public class FileInfo
    {
        private readonly System.IO.FileInfo _file;

        public FileInfo(string path) => _file = new System.IO.FileInfo(path);

        public long Length => _file.Length;
    }
}
