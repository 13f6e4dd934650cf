/*
 * Turns an XML file into one or more PDF files through ControlledDeals.visualizeControlledDeals.
 * Command-line arguments give the input path, output path, page limit, split flag and version.
 * Three delegates print progress to the console and name each output part. Any exception ends the
 * run with a single console error message.
 */
using System;
using XmlToPdf;
using Delimon.Win32.IO;

namespace XmlToPdfControlledDeals
{
    class Program
    {
        static void Main(string[] args)
        {

            // Code pages such as 1251 are not available to Encoding.GetEncoding on .NET Core until
            // this provider is registered, so the registration must come before the next call.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            Console.OutputEncoding = System.Text.Encoding.GetEncoding(1251);
            try
            {
                String inputFile = 2 > args.Length ? @"D:\UT_UVKNRSD_5003_5003_5003000000500301001_20130716_15734302-9003-468A-ACC8-E9B171D5ACD2\UT_UVKNRSD_5003_5003_5003000000500301001_20130716_15734302-9003-468A-ACC8-E9B171D5ACD2\UT_UVKNRSD_5003_5003_5003000000500301001_20130716_15734302-9003-468A-A\UT_UVKNRSD_9901_9901_9901000000990101001_20120911_866C62AF-21BC-874F-9909-020F024C9756.xml" : args[0];
                String outputFile = 2 > args.Length ? @"D:\UT_UVKNRSD_5003_5003_5003000000500301001_20130716_15734302-9003-468A-ACC8-E9B171D5ACD2\UT_UVKNRSD_5003_5003_5003000000500301001_20130716_15734302-9003-468A-ACC8-E9B171D5ACD2\UT_UVKNRSD_5003_5003_5003000000500301001_20130716_15734302-9003-468A-A\UT_UVKNRSD_9901_9901_9901000000990101001_20120911_866C62AF-21BC-874F-9909-020F024C9756.pdf" : args[1];
                // A non-numeric third argument throws here and lands in the catch block.
                int pageLimit = args.Length >= 3 ? Convert.ToInt32(args[2]) : 1000;

                Boolean shouldSplit = true;
                // "true" or "false" parse directly; otherwise the value is read as an integer, so
                // "0" gives false and any other integer gives true.
                if (args.Length >= 4 && !Boolean.TryParse(args[3], out shouldSplit))
                {
                    shouldSplit = Convert.ToBoolean(Convert.ToInt32(args[3]));
                }

                String version = "5.01";
                if (args.Length >= 5)
                {
                    version = args[4];
                }

                // Fewer than two arguments end the run here without any conversion.
                if (2 > args.Length) return;

                UpdateProgress progress = (int step, int steps) =>
                {
                    Console.WriteLine(String.Format("{0}/{1}", steps, step));
                };

                UpdateProgressFiles progressFiles = (int step, int steps) =>
                {
                    Console.WriteLine(String.Format("Сохранение файла {0} из {1}...", step, steps));
                };
                
                GetNextOutputFilename nextFilename = (int page, int limit, int fileNumber, int totalFiles) => 
                {
                    // A single output file keeps the given output name.
                    if (1 == totalFiles) return Path.GetFullPath(outputFile);
                    // With outputFile "out.pdf", limit 1000, fileNumber 2 and page 2001, this
                    // gives "out_002_1001-2000.pdf" in the output's directory.
                    return String.Format(@"{0}\{1}_{2:000}_{3}-{4}{5}",
                        Path.GetDirectoryName(Path.GetFullPath(outputFile)),
                        Path.GetFileNameWithoutExtension(outputFile),
                        fileNumber,
                        (fileNumber - 1) * limit + 1,
                        page - 1,
                        Path.GetExtension(outputFile));
                };

                new ControlledDeals().visualizeControlledDeals(inputFile, outputFile, progress, nextFilename, pageLimit, progressFiles, shouldSplit, version);
            }
            catch (Exception)
            {
                Console.WriteLine("При обработке файла произошла ошибка");
            }
        }
    }
}
