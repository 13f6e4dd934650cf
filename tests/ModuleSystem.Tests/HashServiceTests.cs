/*
 * Registers the SHA-256 hash service through its DepInj extension. It must hash "abc" to the
 * uppercase hex of SHA256.HashData over the UTF-8 bytes, and two resolves must return the same
 * instance.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using DepInj.Unity;
using HashService.Abstraction;
using HashService.Sha256.Di.Unity.Di;
using NUnit.Framework;

namespace ModuleSystem.Tests
{
    public class HashServiceTests
    {
        [Test]
        public void DepInjRegistrationResolvesOneWorkingSha256Service()
        {
            var services = new ServiceCollection().AddSha256HashService();
            var hash = services.Resolve<IHashService>();

            Assert.AreEqual(Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("abc"))), hash.HashString("abc"));
            Assert.AreSame(hash, services.Resolve<IHashService>());
        }
    }
}
