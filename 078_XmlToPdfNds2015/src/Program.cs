/*
 * Converts an input XML file to PDF from the command line by passing the paths and options to an
 * Nds2015 converter through the IXmlToPdf interface. Main reads positional arguments, builds
 * console callbacks for progress, errors and output file naming, then makes one Convert call. Any
 * exception is caught and its message is printed.
 */
using System;
using Delimon.Win32.IO;
using System.Text;
using XmlToPdf;

namespace XmlToPdfNds2015
{
    class Program
    {
        private static UpdateProgress _updateProgress;
        private static UpdateProgressFiles _updateProgressFiles;
        private static ReportError _reportError;

        static void Main(string[] args)
        {
            // Code page 1251 can only be used after this provider is registered, so this line must
            // come before the next.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Console.OutputEncoding = Encoding.GetEncoding(1251);
            try
            {
                // With fewer than two arguments both paths stay empty, and Main returns below
                // without converting.
                var inputFile = args.Length < 2 ? string.Empty : args[0];
                var outputFile = args.Length < 2 ? string.Empty : args[1];
                var limit = args.Length < 3 ? 1000 : Convert.ToInt32(args[2]);

                var jsonUrl = true;
                // Each flag accepts true/false or an integer. An integer of 0 means false and any
                // other number means true.
                if (args.Length >= 4 && !bool.TryParse(args[3], out jsonUrl))
                    jsonUrl = Convert.ToBoolean(Convert.ToInt32(args[3]));

                var isNeedInjectFSUR = false;
                if (args.Length >= 5 && !bool.TryParse(args[4], out isNeedInjectFSUR))
                    isNeedInjectFSUR = Convert.ToBoolean(Convert.ToInt32(args[4]));

                var outputFilesDirectory = args.Length >= 6 ? args[5] : string.Empty;

                var removeGarantBlank = false;
                if (args.Length >= 7 && !bool.TryParse(args[6], out removeGarantBlank))
                    removeGarantBlank = Convert.ToBoolean(Convert.ToInt32(args[6]));

                if (args.Length < 2)
                    return;

                _updateProgress = (step, steps) => { Console.WriteLine($"{steps}/{step}"); };
                _updateProgressFiles = (step, steps) => { Console.WriteLine($"Сохранение файла {step} из {steps}..."); };
                // An empty name is returned when the drive holding the output file has less than
                // 100 MiB free.
                GetNextOutputFilename nextOutputFilename = ((page, limit2, fileNumber, totalFiles) =>
                {
                    var drive = Path.GetPathRoot(outputFile);
                    var drives = System.IO.DriveInfo.GetDrives();
                    foreach (var driveInfo in drives)
                    {
                        if (driveInfo.Name == drive && driveInfo.TotalFreeSpace < 104857600)
                        {
                            return string.Empty;
                        }
                    }

                    // For example, fileNumber 2, limit2 1000 and page 2001 on out.pdf give
                    // out_002_1001-2000.pdf.
                    return
                    $"{Path.GetDirectoryName(Path.GetFullPath(outputFile))}\\{Path.GetFileNameWithoutExtension(outputFile)}_{fileNumber:000}_{((fileNumber - 1) * limit2 + 1)}-{(page - 1)}{Path.GetExtension(outputFile)}";
                });

                _reportError = errorMsg => { Console.WriteLine("Произошла ошибка: " + errorMsg); };

                IXmlToPdf i = new Nds2015();
                i.Convert(inputFile, outputFile, _updateProgress, nextOutputFilename, limit,
                        _updateProgressFiles, _reportError, jsonUrl, isNeedInjectFSUR, removeGarantBlank, outputFilesDirectory);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Не удалось визуализировать документ по причине: " + ex.Message);
            }
        }
    }
}
