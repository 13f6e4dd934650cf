using System;
using System.IO;
using NUnit.Framework;

namespace Libraries.Tests
{
    /// <summary>
    /// The host's part: the application's configuration is this project's App.config, set before anything reads it.
    /// </summary>
    [SetUpFixture]
    public class HostConfig
    {
        [OneTimeSetUp]
        public void PointConfigAtAppConfig()
        {
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", Path.Combine(TestContext.CurrentContext.TestDirectory, "Libraries.Tests.dll.config"));
        }
    }
}
