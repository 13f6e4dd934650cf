/*
 * Checks the NLog-backed ILogger registered by AddLogger. With no NLog configuration loaded, every
 * level, the exception text and a factory-made logger's message must reach the fallback file
 * logAll.log in the base directory, along with the category type's full name. With a configuration
 * already set, that configuration is kept and the fallback file is not written. SetUp and TearDown
 * reset LogManager.Configuration so no configuration leaks between tests.
 */
using System;
using System.IO;
using DepInj.Unity;
using Logger.Interfaces;
using Logger.NLog.DepInj;
using NLog;
using NLog.Config;
using NLog.Targets;
using NUnit.Framework;

namespace ModuleSystem.Tests
{
    public class LoggerTests
    {
        /// <summary>
        /// Fallback log path; deleted before each test, so its contents and existence reflect only
        /// that test.
        /// </summary>
        private static readonly string LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logAll.log");

        [SetUp]
        public void SetUp()
        {
            LogManager.Configuration = null;
            if (File.Exists(LogFile)) File.Delete(LogFile);
        }

        [TearDown]
        public void TearDown()
        {
            LogManager.Configuration = null;
        }

        [Test]
        public void RegisteredLoggerWritesEveryLevelToFallbackFile()
        {
            var services = new ServiceCollection().AddLogger();
            var logger = services.Resolve<ILogger<LoggerTests>>();

            logger.LogTrace("trace-line");
            logger.LogInfo("info-line");
            logger.LogWarn("warn-line");
            logger.LogError(new InvalidOperationException("boom-exception"), "error-line");
            services.Resolve<ILoggerFactory>().CreateLogger<ServiceCollection>().LogError("factory-line");
            // Flushes buffered writes so they reach the file before it is read.
            LogManager.Flush();

            string text;
            // FileShare.ReadWrite lets the file be read while NLog may still hold it open for
            // writing.
            using (var reader = new StreamReader(new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                text = reader.ReadToEnd();
            foreach (var expected in new[] { "trace-line", "info-line", "warn-line", "error-line", "boom-exception", "factory-line" })
                StringAssert.Contains(expected, text);
            StringAssert.Contains(typeof(LoggerTests).FullName, text);
        }

        [Test]
        public void LoadedConfigurationIsKeptAndFallbackFileNotWritten()
        {
            var config = new LoggingConfiguration();
            var memory = new MemoryTarget("mem") { Layout = "${message}" };
            config.AddRuleForAllLevels(memory);
            // The configuration is set before AddLogger runs; the memory target keeps each message
            // as rendered by the ${message} layout.
            LogManager.Configuration = config;

            new ServiceCollection().AddLogger().Resolve<ILogger<LoggerTests>>().LogInfo("kept");

            Assert.AreSame(config, LogManager.Configuration);
            CollectionAssert.AreEqual(new[] { "kept" }, memory.Logs);
            Assert.IsFalse(File.Exists(LogFile));
        }
    }
}
