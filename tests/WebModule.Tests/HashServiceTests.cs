/*
 * Pins down what the SHA-256 hash service computes by recomputing each expected value with the
 * platform's SHA256 and comparing hex strings. The cases are a whole file, a digest over a
 * folder's top-level files, a UTF-8 string and a joined string collection. SetUp gives each test a
 * fresh provider and an empty temp folder, and TearDown disposes and deletes them.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using HashService.Abstraction;
using HashService.Sha256.Di.Microsoft.Di;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;

namespace WebModule.Tests
{
    public class HashServiceTests
    {
        public class Sample
        {
            public string Name { get; set; }
            public int Size { get; set; }
        }

        private ServiceProvider _provider;
        private IHashService _hash;
        private string _dir;

        [SetUp]
        public void SetUp()
        {
            _provider = Services.Build(s => s.AddSha256HashService());
            _hash = _provider.GetRequiredService<IHashService>();
            _dir = Path.Combine(Path.GetTempPath(), "hash-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        [TearDown]
        public void TearDown()
        {
            _provider.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Convert.ToHexString gives uppercase hex, two digits per byte, so a SHA-256 value is 64
        /// characters and the service must answer in that same form.
        /// </summary>
        private static string Sha256Hex(byte[] data) => Convert.ToHexString(SHA256.HashData(data));

        private string Write(string dir, string name, string content)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        [Test]
        public void FileHashIsSha256OfTheWholeContent()
        {
            var path = Write(_dir, "a.txt", "file content");
            var expected = Sha256Hex(File.ReadAllBytes(path));

            Assert.AreEqual(expected, _hash.HashFile(path));
            using var stream = File.OpenRead(path);
            // With the position moved to 1, a hash of only the remaining bytes would differ, so an
            // equal result shows hashing starts from offset zero.
            stream.ReadByte();
            Assert.AreEqual(expected, _hash.HashFile(stream), "the stream is rewound before hashing");
            // AreSame shows the service is registered as a singleton: resolving it again returns
            // the instance the test already holds.
            Assert.AreSame(_hash, _provider.GetRequiredService<IHashService>());
        }

        [Test]
        public void DirectoryHashCoversSortedTopLevelNamesAndContents()
        {
            Write(_dir, "b.txt", "second");
            Write(_dir, "a.txt", "first");
            // The sub folder and its c.txt are left out of the expected bytes below, so the digest
            // covers only files directly in the folder, not nested ones.
            var sub = Directory.CreateDirectory(Path.Combine(_dir, "sub")).FullName;
            Write(sub, "c.txt", "nested");

            // Per file in ordinal name order: the length-prefixed name, then the file's SHA-256.
            var expected = new MemoryStream();
            foreach (var (name, content) in new[] { ("a.txt", "first"), ("b.txt", "second") })
            {
                // The name's length goes in as a single byte. For example, "a.txt" gives 5, then
                // its five UTF-8 bytes, then a 32-byte digest, so each file here adds 38 bytes.
                expected.WriteByte((byte)name.Length);
                expected.Write(Encoding.UTF8.GetBytes(name));
                expected.Write(SHA256.HashData(Encoding.UTF8.GetBytes(content)));
            }

            Assert.AreEqual(Sha256Hex(expected.ToArray()), _hash.HashFileFromDirectory(_dir));
        }

        [Test]
        public void DirectoryHashChangesWithOneFileContentOrName()
        {
            Write(_dir, "a.txt", "first");
            var b = Write(_dir, "b.txt", "second");
            var original = _hash.HashFileFromDirectory(_dir);

            File.WriteAllText(b, "changed");
            Assert.AreNotEqual(original, _hash.HashFileFromDirectory(_dir));

            File.WriteAllText(b, "second");
            // Writing the old text back restores the original hash, so the digest follows content
            // and names alone, not write times.
            Assert.AreEqual(original, _hash.HashFileFromDirectory(_dir));

            // After the rename to c.txt the order stays the same but the name bytes change, and
            // that alone changes the digest.
            File.Move(b, Path.Combine(_dir, "c.txt"));
            Assert.AreNotEqual(original, _hash.HashFileFromDirectory(_dir));
        }

        [Test]
        public void StringHashesAreSha256OfUtf8AndCollectionOrderCounts()
        {
            Assert.AreEqual(Sha256Hex(Encoding.UTF8.GetBytes("логин")), _hash.HashString("логин"));

            // The items are joined with no separator, so "ab","c" hashes like "abc", while the
            // reversed order hashes like "cab".
            var ordered = _hash.HashStringCollection(new[] { "ab", "c" });
            Assert.AreEqual(Sha256Hex(Encoding.UTF8.GetBytes("abc")), ordered);
            Assert.AreNotEqual(ordered, _hash.HashStringCollection(new[] { "c", "ab" }));
        }
    }
}
