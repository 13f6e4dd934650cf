/*
 * Prefills a request form from the host's startup parameters, choosing the entrepreneur or
 * organisation model by INN length. On the command it checks the form, maps it to the document's
 * insurant and supervisor, and asks the document proxy to write the file. Success is judged by
 * whether the returned text names an existing file. That outcome is stored on
 * SenderOrganizationParametrs; incomplete forms and failures are reported in message boxes.
 */
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DocumentXmlDesc.PfrDocInfo.Common;
using DocumentXmlDesc.PfrDocInfo.Zped;
using GalaSoft.MvvmLight;
using PFR_EmplHistoryInterfaces;
using PFR_EmplHistoryView.Model.ControlsModel;
using PFR_EmplHistoryView.Model.DataDesc;
using PFR_EmplHistoryView.Model.DocProxy;
using PFR_EmplHistoryView.Service;
using PFR_EmplHistoryView.ViewModel.BaseThings;

namespace PFR_EmplHistoryView.ViewModel.Window
{
    /// <summary>
    /// The single ЗПЭД request form: the insurant's data, filled from the host's organisation, in the legal entity's
    /// form (<see cref="EdoAppenderModel"/>) or the sole trader's (<see cref="EdoIndividualAppenderModel"/>, INN of 12
    /// characters); CreateDocument writes the request into the export directory and closes the window.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        public MainWindowViewModel(IStartupParametrs parametrs)
        {
            // The values read below are taken from SenderOrganizationParametrs after this call,
            // which receives the startup parameters and this view model.
            SenderOrganizationParametrs.ConfigureVisualization(parametrs, this);
            // Trimmed length decides the form, e.g. " 123456789012 " trims to 12 characters and
            // picks the entrepreneur model, while a 10-character INN picks the organisation model.
            if (SenderOrganizationParametrs.Inn.Trim().Length == 12)
            {
                // Here KppOrSnils is read as the SNILS and MailingAddr as the email; the remaining
                // entrepreneur fields are left for the user.
                Form = new EdoIndividualAppenderModel
                {
                    Snils = SenderOrganizationParametrs.KppOrSnils,
                    Email = SenderOrganizationParametrs.MailingAddr
                };
            }
            else
            {
                // FinInfo may be null, in which case the responsible person's name fields stay
                // empty.
                Form = new EdoAppenderModel
                {
                    RegNumberPfr = SenderOrganizationParametrs.Rns,
                    Inn = SenderOrganizationParametrs.Inn,
                    Kpp = SenderOrganizationParametrs.KppOrSnils,
                    ShortCompanyName = SenderOrganizationParametrs.ShortCompanyName,
                    FullCompanyName = SenderOrganizationParametrs.FullCompanyName,
                    Email = SenderOrganizationParametrs.MailingAddr,
                    RespLastName = SenderOrganizationParametrs.FinInfo?.LastName,
                    RespFirstName = SenderOrganizationParametrs.FinInfo?.FirstName,
                    RespThirdName = SenderOrganizationParametrs.FinInfo?.Patronymic
                };
            }
            // The parameter is ignored and no CanExecute predicate is given, so the command is
            // always enabled and the checks happen inside Create.
            CreateDocument = new RelayCommand(o => Create());
        }

        /// <summary>
        /// <see cref="EdoAppenderModel"/> or <see cref="EdoIndividualAppenderModel"/>.
        /// </summary>
        public object Form { get; }

        public ICommand CreateDocument { get; }

        private void Create()
        {
            // OperatorInfo.xml is looked up next to the running executable, not in the working
            // directory.
            var operatorFile = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "OperatorInfo.xml");
            string result;
            if (Form is EdoIndividualAppenderModel ip)
            {
                // An incomplete form only warns and returns, leaving EditElementResult and the
                // window as they are.
                if (!ip.CheckParametr())
                {
                    MessageBox.Show("Необходимо заполнить все данные", @"Электронный документооборот ПФР", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                // The same name is used for the entrepreneur and for the supervisor.
                var fio = new Fio { LastName = ip.LastName, FirstName = ip.Name, Patronymic = ip.ThirdName };
                // PhoneCheck turns the untouched mask into null, which GetPhoneFromPattern passes
                // through; a filled mask such as "8 (123) 456-78-90" becomes "81234567890".
                var insurant = new Insurant
                {
                    PolicyholderIp = new Ip
                    {
                        RegNumber = ip.RegNomerPfr, Inn = ip.Inn, Snils = ip.Snils, Fio = fio, Email = ip.Email,
                        PhoneNumber = HelperService.GetPhoneFromPattern(HelperService.PhoneCheck(ip.Phone))
                    }
                };
                result = ZpedDocProxy.CreateIpDocument(insurant, new Supervisor { Fio = fio }, operatorFile);
            }
            else
            {
                // The constructor sets Form only to one of the two models, so anything that is not
                // the entrepreneur model is the organisation model.
                var ul = (EdoAppenderModel)Form;
                // The organisation model is checked with CheckAllParametrs, a different check from
                // the entrepreneur's CheckParametr.
                if (!ul.CheckAllParametrs())
                {
                    MessageBox.Show("Необходимо заполнить все данные", @"Электронный документооборот ПФР", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                var insurant = new Insurant
                {
                    PolicyholderUl = new Ul
                    {
                        RegNumber = ul.RegNumberPfr, Name = ul.FullCompanyName, ShortName = ul.ShortCompanyName, Inn = ul.Inn,
                        Kpp = ul.Kpp, Email = ul.Email, PhoneNumber = HelperService.GetPhoneFromPattern(HelperService.PhoneCheck(ul.Phone))
                    }
                };
                // The responsible person's name and position become the supervisor.
                var supervisor = new Supervisor
                {
                    Fio = new Fio { LastName = ul.RespLastName, FirstName = ul.RespFirstName, Patronymic = ul.RespThirdName },
                    Position = ul.RespPostInfo
                };
                result = ZpedDocProxy.CreateUlDocument(insurant, supervisor, operatorFile);
            }

            // The proxies give the written path, or the text of what went wrong.
            SenderOrganizationParametrs.EditElementResult = File.Exists(result);
            // On success the window is closed; otherwise result is shown as the error text.
            if (SenderOrganizationParametrs.EditElementResult)
                SenderOrganizationParametrs.Window.Close();
            else
                MessageBox.Show(result, @"Электронный документооборот ПФР", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
