/*
 * Picks a certificate thumbprint without any user choice, ignoring the box name and data.
 */
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace WebModuleSystem.Cons.TestApp.ImplNativeService
{
    class CertificateChooseServiceFake : ICertificateChooseService
    {
        public string ChooseThumbprint(ICollection<string> thumbprints, string boxName, string data)
        {
            // Returns the first entry, or null when the collection is empty.
            return thumbprints.FirstOrDefault();
        }
    }
}
