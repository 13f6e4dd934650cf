/*
 * Marked obsolete: an earlier form of DirectoryHelper's availability probe and guarded delete.
 */
using System.IO;

namespace Helper.Static.Common.IOHelper;

[Obsolete]
public class FileDelHelper
{
   
    [Obsolete]
    public static bool CheckFileToRead(string pathToFile)
    {
        FileStream fileStream = null;

        try
        {
            // The file is opened read-only, so unlike DirectoryHelper, only files locked against
            // reading, or missing files, report false.
            fileStream = File.OpenRead(pathToFile);
        }
        catch (IOException)
        {
            return false;
        }
        finally
        {
            if (fileStream != null)
                fileStream.Close();
        }

        return true;
    }
    
   
    [Obsolete]
    public static void DeleteFilesWithCheck(string pathToFile)
    {
        if (!File.Exists(pathToFile)) return;
        if (CheckFileToRead(pathToFile))
            File.Delete(pathToFile);
    }
}
