/*
 * Opens WPF windows as modal dialogs owned by the native window handle given to the constructor.
 * The single path binds a MainWindow to a view model built from the startup parameters. The mass
 * path first flattens the mass parameters into one ZpedItem per organization registration number,
 * each holding a Zped document and login credentials. It then hands the list and the callback to a
 * ZpedModel, which drives the mass window. Operator details are read from OperatorInfo.xml beside
 * the running executable, and that one result is assigned to every document.
 */
namespace PFR_EmplHistory
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Interop;
    using DocumentXmlDesc.PfrDocInfo.Common;
    using DocumentXmlDesc.PfrDocInfo.Zped;
    using DossierLoader;
    using PFR_EmplHistoryInterfaces;
    using PFR_EmplHistoryView.Model;
    using PFR_EmplHistoryView.Model.DataDesc;
    using PFR_EmplHistoryView.Model.DocProxy;
    using PFR_EmplHistoryView.MassSend.Model;
    using PFR_EmplHistoryView.MassSend.Model.Interfaces;
    using PFR_EmplHistoryView.MassSend.View;
    using PFR_EmplHistoryView.MassSend.ViewModel;
    using PFR_EmplHistoryView.View.WindowsItems;
    using PFR_EmplHistoryView.ViewModel.Window;

    public class EmplHistoryStartup
    {
        private readonly System.IntPtr _owner;

        public EmplHistoryStartup(System.IntPtr owner)
        {
            _owner = owner;
        }

        public void ShowWindowLikeDialog(IStartupParametrs parametrs)
        {
            var vm = new MainWindowViewModel(parametrs);
            var win = new MainWindow
            {
                DataContext = vm,
                ResizeMode = System.Windows.ResizeMode.CanResize
            };


            SenderOrganizationParametrs.ConfigureVisualization(win);

            // Assigning Owner ties the WPF window to the native handle, so the dialog stays above
            // that window; the helper itself is not used again.
            var winHelper = new WindowInteropHelper(win) { Owner = _owner };
            win.ShowDialog();

            win.Close();
        }

        /// <summary>
        /// The model is built before the window, and the view model receives both, so it can work
        /// with the window it is shown in.
        /// </summary>
        public void d(IStartupParametrsMass parametrs)
        {
            var zpedModel = GetConstructedZpedModel(parametrs);
            var win = new MainWindowMass();
            var viewModel = new MainWindowMassViewModel(zpedModel, win);
            win.DataContext = viewModel;
            var winHelper = new WindowInteropHelper(win) { Owner = _owner };
            win.ShowDialog();
            win.Close();

        }
        private IZpedModel GetConstructedZpedModel(IStartupParametrsMass parametrs)
        {
            var res = new List<ZpedItem>();

            // The main module path makes the XML lookup relative to the executable's folder rather
            // than to the current working directory.
            var executablePath = Process.GetCurrentProcess().MainModule.FileName;
            string fullFileName = Path.Combine(Path.GetDirectoryName(executablePath), "OperatorInfo.xml");
            var fioOperator = ZpedDocProxy.CreteInfoAboutOperator(fullFileName);

            foreach (var org in parametrs.OrganizationsParametrs)
            {
                foreach (var rn in org.Rns)
                {
                    // A 10-character Inn fills PolicyholderUl and a 12-character one fills
                    // PolicyholderIp; any other length leaves both null. Missing Fio parts become
                    // empty strings, and the same Fio feeds the Supervisor.
                    var zped = new Zped
                    {
                        Insurant = new Insurant()
                        {
                            PolicyholderUl = org.Inn.Length == 10 ? new Ul() { ShortName = org.ShortCompanyName, Name = org.FullCompanyName, Inn = org.Inn, Email = org.MailingAddress, Kpp = org.Kpp, RegNumber = rn} : null,
                            PolicyholderIp = org.Inn.Length == 12 ? new Ip() {Inn = org.Inn, Snils = org.Snils, Email = org.MailingAddress, RegNumber = rn, Fio = new Fio() { FirstName = org.Fio?.FirstName ?? "", LastName = org.Fio?.LastName ?? "", Patronymic = org.Fio?.Patronymic ?? ""} } : null

                        },
                        Supervisor = new Supervisor { Fio = new Fio() { FirstName = org.Fio?.FirstName ?? "", LastName = org.Fio?.LastName ?? "", Patronymic = org.Fio?.Patronymic ?? ""} } ,
                        Operator = fioOperator
                    };

                    // Each item gets its own credentials, made from the organization's mailing
                    // address and password.
                    var authParam = new AuthByLoginParam(org.MailingAddress, org.Password);
                    res.Add(new ZpedItem(zped, authParam));

                }
                
            }
            // The callback from the parameters is passed on unchanged.
            return new ZpedModel(res, parametrs.Callback);
        }
    }
}
