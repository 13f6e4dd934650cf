/*
 * Holds the sender organization's settings and the window references in static properties that any
 * code in the application can read and write. The two-argument ConfigureVisualization copies the
 * organization values from the startup parameters, derives Ypfr from Rns through
 * HelperService.CreateUpfr, and sets the export directory in InputParametrs. It must run before
 * the document writers, which build file names from Rns and Ypfr and call Replace on Ypfr. The
 * window overload only stores the window.
 */
using System.Windows;
using DocumentXmlDesc.PfrDocInfo.Zped;
using PFR_EmplHistoryInterfaces;
using PFR_EmplHistoryView.Service;
using PFR_EmplHistoryView.ViewModel.Window;

namespace PFR_EmplHistoryView.Model.DataDesc
{
    public static class SenderOrganizationParametrs
    {
        public static bool EditElementResult { get; set; }
        public static string Inn { get; set; }
        public static string KppOrSnils { get; set; }

        public static string Rns { get; set; }
        public static string Ypfr { get; set; }

        public static string ShortCompanyName { get; set; }
        public static string FullCompanyName { get; set; }
        public static string MailingAddr { get; set; }
        public static Window Window { get; set; }

        public static Zped Zped { get; set; }

        public static IFio FinInfo { get; set; }
        public static MainWindowViewModel _MainWindowView { get; set; }

        public static void ConfigureVisualization(IStartupParametrs startupParametrs, MainWindowViewModel mainWindow)
        {
            _MainWindowView = mainWindow;
            Rns = startupParametrs.OrganizationParametrs.Rns;
            Ypfr = HelperService.CreateUpfr(startupParametrs.OrganizationParametrs.Rns);
            FinInfo = startupParametrs.OrganizationParametrs.Fio;
            Inn = startupParametrs.OrganizationParametrs.Inn;
            // The KPP from the startup parameters is stored under KppOrSnils.
            KppOrSnils = startupParametrs.OrganizationParametrs.Kpp;
            ShortCompanyName = startupParametrs.OrganizationParametrs.ShortCompanyName;
            FullCompanyName = startupParametrs.OrganizationParametrs.FullCompanyName;
            MailingAddr = startupParametrs.OrganizationParametrs.MailingAddress;
            // ZpedDocProxy reads PathToFileToSave when choosing where to write its documents.
            InputParametrs.PathToFileToSave = startupParametrs.PathToExportDirectory;
        }

        public static void ConfigureVisualization(Window window)
        {
            Window = window;
        }

    }
}
