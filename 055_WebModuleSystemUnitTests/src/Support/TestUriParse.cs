/*
 * Checks that the Uri constructor accepts an HTTP address with a port and path; a malformed one
 * would throw UriFormatException.
 */
using System;
using NUnit.Framework;

namespace WebModuleSystem.UnitTests.Support
{
    public class TestUriParse
    {
        [Test]
        public void TestParseUri()
        {
            
            Assert.IsNotNull(new Uri("http://localhost:8081/rpn/cert/542b9148da10b9beb29e647b9a37b339db0114c9"));
        }
    }
}
