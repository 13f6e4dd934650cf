using System;
using System.IO;
using System.Reflection;
using NUnit.Framework;

namespace Programs.Tests
{
    /// <summary>
    /// Runs a program's Main in this process, as the command line does, with its console output caught; each test gets
    /// its own temp folder with copies of the samples it names.
    /// </summary>
    internal static class ProgramRun
    {
        public static (int ExitCode, string Output) RunMain(string assemblyName, params string[] args)
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                var exitCode = Assembly.Load(assemblyName).EntryPoint.Invoke(null, new object[] { args });
                return (exitCode as int? ?? 0, output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        public static string TempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "programs-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string CopySample(string name, string folder)
        {
            var copy = Path.Combine(folder, name);
            File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, "samples", name), copy);
            return copy;
        }
    }
}
