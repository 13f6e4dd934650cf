using DocumentXmlDesc.PfrDocInfo.Zped;
using DossierInterfaces;

namespace PFR_EmplHistoryView.MassSend.Model
{
    /// <summary>
    /// One request of the mass form: the ЗПЭД of one organisation and registration number, and that organisation's
    /// credentials.
    /// </summary>
    public class ZpedItem
    {
        public ZpedItem(Zped zped, IAuthByLoginParam authParam)
        {
            Zped = zped;
            AuthParam = authParam;
        }

        public Zped Zped { get; }

        public IAuthByLoginParam AuthParam { get; }
    }
}
