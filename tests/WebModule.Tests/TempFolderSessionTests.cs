/*
 * Checks the session lifecycle of the temp folder operator against a unique root under the system
 * temp path. The session folder is created under the root, and empty folders and temp file paths
 * are handed out inside it. The same operator instance is resolved each time, and disposing the
 * container deletes the session folder. TearDown removes the root whatever the test left behind.
 */
using System;
using System.IO;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using TempFldOperator.Di;
using TempFldOperator.Interfaces;
using TempFldOperator.Interfaces.Settings.Impl;

namespace WebModule.Tests
{
    public class TempFolderSessionTests
    {
        private string _root;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), "tmpfld-" + Guid.NewGuid());
        }

        [TearDown]
        public void TearDown()
        {
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Test]
        public void SessionFolderIsCreatedHandedOutAndDeletedOnDispose()
        {
            string session;
            string empty;
            using (var provider = Services.Build(s => s.AddTempFldOperator(new TempFldSettings { TempFolderPath = _root })))
            {
                var operatorOne = provider.GetRequiredService<ITempFldOperator>();
                session = operatorOne.CurrentSessionTempFolder;
                Assert.IsTrue(Directory.Exists(session));
                Assert.AreEqual(_root, Path.GetDirectoryName(session));

                empty = operatorOne.GetPathToEmptyTempFolder();
                Assert.IsTrue(Directory.Exists(empty));
                Assert.AreEqual(session, Path.GetDirectoryName(empty));
                Assert.AreEqual(session, Path.GetDirectoryName(operatorOne.GetPathToTempFile()));

                operatorOne.DeleteTempFolder(empty);
                Assert.IsFalse(Directory.Exists(empty));
                // Getting the same instance on a second resolve shows the operator lives as long
                // as the provider, and so does its session folder.
                Assert.AreSame(operatorOne, provider.GetRequiredService<ITempFldOperator>());
            }

            Assert.IsFalse(Directory.Exists(session));
        }
    }
}
