using System.Collections.Generic;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces
{
    /// <summary>
    /// Lets the user choose one of several client certificates; the host hands it in.
    /// </summary>
    public interface ICertificateChooseService
    {
        string ChooseThumbprint(ICollection<string> thumbprints, string boxName, string data);
    }
}
