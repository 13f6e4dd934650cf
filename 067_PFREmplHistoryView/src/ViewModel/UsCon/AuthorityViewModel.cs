/*
 * Keeps one Edpfr/Upup document that the user edits on a WPF form: the policyholder, its
 * authorized representative, the representative's employee, an optional block about a physical
 * person and an optional document confirming the authority. One constructor builds an empty
 * document from organization parameters. The other loads a saved document and fills in the missing
 * Ip, Ul and physical-person branches, so every bound property has a non-null object to read and
 * write. Property setters write into the document, often into several branches at once, and switch
 * on checking for their field in _valueCheckInfo. The IDataErrorInfo indexer validates fields,
 * stores each result and updates RequiredFieldsVisbility. SaveDoc runs CheckFieldCorrection, then
 * CreateDocForSave removes the branches that were not chosen before the serializer writes the
 * document; StartupConfigValidate must run before any setter, because setters index
 * _valueCheckInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using PFR_EmplHistoryView.Model;
using PFR_EmplHistoryView.Model.DataDesc;
using PFR_EmplHistoryView.Model.DocProxy;
using PFR_EmplHistoryView.Service;
using PFR_EmplHistoryView.ViewModel.BaseThings;
using DocumentXmlDesc.PfrDocInfo.Upup;
using PFR_EmplHistoryInterfaces;
using DocumentXmlDesc.PfrDocInfo.Common;

namespace PFR_EmplHistoryView.ViewModel.UsCon
{
    // Модель представления для представителя
    internal class AuthorityViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Kinds of representative. RepresentativeType stores them as plain ints, so
        /// RepresentativeIsIp, RepresentativeIsUl and RepresentativeIsFl compare against exactly
        /// these numeric values.
        /// </summary>
        public enum RepresentativeTypeEnum
        {
            UL = 0,
            IP = 1,
            FL = 2
        };

        /// <summary>
        /// The chosen representative kind as an int. The organization-parameters constructor never
        /// assigns it, so a new document starts at 0, which is UL.
        /// </summary>
        int _representativeType;
        /// <summary>
        /// When true, the physical-person block is required and kept on save even for an IP or UL
        /// representative, and that representative's own phone and email are cleared on save. It is
        /// set on load when a physical-person block came with an IP or UL representative, and by
        /// the NeedInfoAboutPhit setter.
        /// </summary>
        bool _needInfoAboutPhit;
        /// <summary>
        /// When true, the confirmation document fields are validated and the block is kept on save.
        /// It is set on load when the document already had the block, and it is recomputed by
        /// CheckThatNeedValidConfirmationDocName whenever a confirmation field changes.
        /// </summary>
        bool _needValidConfDoc;
        /// <summary>
        /// Selects which policyholder branch is validated and which one is kept on save. It is
        /// taken from the INN length (12 characters) for a new document, or from a missing Ul
        /// branch on load.
        /// </summary>
        bool _policyholderIsIp;

        // интерфейс сериализации документа
        readonly ISerializerEdpfrUpup _serializer;
        /// <summary>
        /// The document the form edits in place. Every bound property reads and writes straight
        /// through it, so both constructors make sure every nested object a property touches is
        /// non-null before the form binds.
        /// </summary>
        Edpfr UpupDoc { get; set; }

        // словарь полей подверженных проверке
        Dictionary<string, ValueInfo> _valueCheckInfo;

        // список полей подлежащих проверке при заполнении подтверждающего документа
        List<string> _confirmationDocument;
        // список полей подлежащих проверке, при условии выбрана в представителе ИП
        List<string> _repIpFileds;
        // список полей подлежащих проверке, при условии выбрана в представителе ЮЛ
        List<string> _repUlFileds;
        // список полей подлежащих проверке, при условии выбран в правообладателе ИП
        List<string> _polisyHolderIpFields;
        // список полей подлежащих проверке, при условии выбран в правообладателе ЮЛ
        List<string> _polisyholderUlFields;
        // список полей с информацией о физ лице
        // при условии ввели информацию о ЮЛ/ИП или представитель ФЛ
        List<string> _policyHolderPhithFields;

        // флаг видимоти иконки с предупреждением о необходимости заполнить поля
        bool _requiredFieldsVisbility;

        /// <summary>
        /// Конструктор из параметров организации
        /// </summary>
        /// <param name="serializer">Интерфейс сериализации</param>
        /// <param name="organizationParametrs">Параметры организации из карточки оператора</param>
        public AuthorityViewModel(ISerializerEdpfrUpup serializer, IOrganizationParametrs organizationParametrs)
        {
            // первоначальная инициализация элементов
            StartupConfigValidate();

            // сериализатор
            _serializer = serializer;

            // настройка команд
            ConfigCommand();

            // создание документа
            UpupDoc = new Edpfr
                {
                    DocumentUpup = new Upup
                    {
                        Policyholder = new Policyholder
                            {
                                PolicyholderIp = new Ip
                                    {
                                            Fio = new Fio()
                                    },
                                PolicyholderUl = new Ul()
                            },
                        AuthorizedRepresentative = new Representative
                            {
                                RepresentativeIp = new Ip
                                {
                                    Fio = new Fio()
                                },
                                RepresentativeUl = new Ul(),
                                RepresentativePhysFaceUpup = new RepresentativePhysFaceUpup
                                    {
                                        Fio = new Fio()
                                    }
                            },
                        RepresentativeEmployee = new RepresentativeEmployee
                            {
                                Fio = new Fio()
                            },
                        ConfirmationAuthorityDocument = new ConfirmationAuthorityDocument()
                    },
                    ServiceInformation = new ServiceInformation()
                };

            // определение типа правообладателя по длине ИНН
            _policyholderIsIp = organizationParametrs.Inn.Trim().Length == 12;

            // если ИП
            if (_policyholderIsIp)
            {
                // устанавливаем поля для ИП
                PolicyholderIpFirstName = organizationParametrs.Fio?.FirstName;
                // Each assignment runs through a property setter, and each setter calls SetVisible
                // on its _valueCheckInfo entry. That is why StartupConfigValidate has to run
                // first. When the organization has no Fio, the ?. operator passes null names
                // through.
                PolicyholderIpLastName = organizationParametrs.Fio?.LastName;
                PolicyholderIpPatronymic = organizationParametrs.Fio?.Patronymic;
                PolicyholderIpSnils = organizationParametrs.Snils;
            }
            else
            {
                // устанавливаем полы для ЮР Лица
                PolicyholderUlKpp = organizationParametrs.Kpp;
                // Only the Ul branch receives the KPP and the names. The empty Ip branch stays in
                // place until CreateDocForSave drops it, because _policyholderIsIp is false here.
                PolicyholderUlShortName = organizationParametrs.ShortCompanyName;
                PolicyholderUlName = organizationParametrs.FullCompanyName;
            }

            // устанавливаем адрес электронной почты
            PolicyholderEmail = organizationParametrs.MailingAddress;

            // Устанавливаем Инн
            PolicyholderInn = organizationParametrs.Inn;

            // Устанавливает регистрационный номер
            PolicyholderRegNumber = organizationParametrs.Rns;
        }
        /// <summary>
        /// Loads a saved document for editing. The representative kind is read from which branch is
        /// present, and UL is tested first: a document that has both Ul and Ip is treated as UL,
        /// and one with neither is FL. The policyholder counts as IP exactly when its Ul branch is
        /// null.
        /// </summary>
        public AuthorityViewModel(ISerializerEdpfrUpup serializer, Edpfr doc)
        {
            // первоначальная инициализация элементов
            StartupConfigValidate();

            // определение параметров формы представителя
            _representativeType = doc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl != null
                ? (int)RepresentativeTypeEnum.UL
                : doc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp != null
                      ? (int)RepresentativeTypeEnum.IP
                      : (int)RepresentativeTypeEnum.FL;

            // определение текущего типа правообладателя
            _policyholderIsIp = doc.DocumentUpup.Policyholder.PolicyholderUl == null;

            // считывание документа
            UpupDoc = doc;

            // в правообладатель требуется вставить значения из альтернативной формы
            if (_policyholderIsIp)
            {
                // инициализация данных для юр лица из ип
                UpupDoc.DocumentUpup.Policyholder.PolicyholderUl = new Ul()
                    {
                        Inn = UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Inn,
                        Email = UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Email,
                        PhoneNumber = HelperService.SetNormalTelephone(UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.PhoneNumber),
                        RegNumber = UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.RegNumber
                    };
                // The Ip branch's own phone is normalized with the same helper, so both
                // policyholder branches hold the same display form. PolicyholderPhoneNumber reads
                // the Ul copy and writes both copies.
                UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.PhoneNumber = HelperService.SetNormalTelephone(UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.PhoneNumber);
            }
            else
            {
                // инициализация данных для ип из юр лица
                UpupDoc.DocumentUpup.Policyholder.PolicyholderIp = new Ip()
                    {
                        Inn = UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Inn,
                        Email = UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Email,
                        PhoneNumber = HelperService.SetNormalTelephone(UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.PhoneNumber),
                        RegNumber = UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.RegNumber,
                        Fio = new Fio()
                    };
                // The new Ip branch gets an empty Fio, so that the IP name properties do not
                // dereference null if the user switches the policyholder kind.
                UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.PhoneNumber = HelperService.SetNormalTelephone(UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.PhoneNumber);
            }
            // True when the saved document had no physical-person block. In that case the
            // representative's phone and email are still stored in its Ip or Ul branch. Otherwise
            // they are stored in the physical-person block, because CreateDocForSave nulls the Ip
            // and Ul contacts whenever that block is kept.
            var firstTryRepPhisFarseUpup = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup == null;
            if (UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup == null)
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup = new RepresentativePhysFaceUpup()
                    {
                        Fio = new Fio()
                    };
            // A saved physical-person block next to an IP or UL representative means the user
            // chose to include the physical-person data, so that choice is restored. A block with
            // neither branch is an FL representative, which RepresentativeIsFl already covers, so
            // the flag stays false.
            if (!firstTryRepPhisFarseUpup)
                if (UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp != null || UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl != null)
                {
                    _needInfoAboutPhit = true;
                }
            // если выбран представитель ИП
            if (UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp != null)
            {
                // Picks where the contact data is stored. For example, an IP representative saved
                // without a physical-person block has its phone read from the Ip branch. One saved
                // with the block has it read from the block, because the Ip phone was cleared on
                // save.
                var phone = HelperService.SetNormalTelephone(firstTryRepPhisFarseUpup ? UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.PhoneNumber : UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.PhoneNumber);
                var email = firstTryRepPhisFarseUpup ? UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Email : UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Email;
                // Builds the Ul branch from the Ip data, so the UL properties and the setters that
                // write to both branches have a target if the user switches the kind to UL.
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl = new Ul()
                    {
                        Inn = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Inn,
                        Email = email,
                        PhoneNumber = phone,
                        RegNumber = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.RegNumber
                    };
                // Writes the chosen contact values back into the Ip branch, because
                // RepresentativePhoneNumber and RepresentativeEmail read from Ip.
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.PhoneNumber = phone;
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Email = email;
                // инициализация данных для физ лица из ип
                if (firstTryRepPhisFarseUpup)
                {
                    // Only the newly created, empty physical-person block gets copies. A block
                    // loaded from the file already holds these values.
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Email = email;
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.PhoneNumber = phone;
                }

            }
            // если выбран представитель Юр лица
            else if (UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl != null)
            {
                // Same contact selection as for an IP representative, with the Ul branch as the
                // source when no physical-person block was saved.
                var phone = HelperService.SetNormalTelephone(firstTryRepPhisFarseUpup ? UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.PhoneNumber : UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.PhoneNumber);
                var email = firstTryRepPhisFarseUpup ? UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Email : UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Email;
                // Builds an Ip branch with an empty Fio from the UL data, so the IP name, SNILS
                // and shared properties have a target.
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp = new Ip()
                    {
                        Inn = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Inn,
                        Email = email,
                        PhoneNumber = phone,
                        RegNumber = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.RegNumber,
                        Fio = new Fio()
                    };
                // Stores the chosen values in the Ul branch as well. The shared getters read the
                // Ip branch, which was just filled with the same values.
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.PhoneNumber = phone;
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Email = email;
                // инициализация данных для физ лица из юр лица
                if (firstTryRepPhisFarseUpup)
                {
                    // Copies contacts into the physical-person block only if that block was
                    // created a few lines above.
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Email = email;
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.PhoneNumber = phone;
                }
            }
            else
            {
                // FL representative: the Ul and Ip branches are created from the physical-person
                // contacts only. INN, registration number and names stay empty until the user
                // fills them.
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl = new Ul()
                    {
                        PhoneNumber = HelperService.SetNormalTelephone(UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.PhoneNumber),
                        Email = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Email,
                    };
                // The Ip branch gets a Fio, so the representative IP name properties can be bound
                // even though the kind is FL.
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp = new Ip
                {
                    Fio = new Fio(),
                    PhoneNumber = HelperService.SetNormalTelephone(UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.PhoneNumber),
                    Email = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Email
                };
            }

            // инициализация параметров шаблона доверенности при отсутствии параметров документа, его подтверждающего
            if (UpupDoc.DocumentUpup.ConfirmationAuthorityDocument == null)
            {
                // An empty block keeps the confirmation properties from dereferencing null.
                // _needValidConfDoc stays false, so the block is dropped on save unless the user
                // fills a field.
                UpupDoc.DocumentUpup.ConfirmationAuthorityDocument = new ConfirmationAuthorityDocument();
            }
            else
            {
                // The loaded document already carries a confirmation block, so its fields are
                // validated and kept.
                _needValidConfDoc = true;
            }

            // настройка команд
            ConfigCommand();

            // сериализатор
            _serializer = serializer;


        }

        #region PrivateMethods

        /// <summary>
        /// Первоначальная инициализация параметров валидации
        /// </summary>
        private void StartupConfigValidate()
        {
            // инициализация полей документа, подлежащих валидации при условии если есть данные, подтверждающие достоверность предиставителя
            _confirmationDocument = new List<string>()
                {
                    "ConfirmationDocumentName",
                    "ConfirmationDocumentNumber",
                    "ConfirmationDocumentStartDate"
                };

            // инициализация полей подлежащих проверке, при условии выбран представитель ИП
            _repIpFileds = new List<string>()
                {
                    "RepresentativeRegNumber",
                    "RepresentativeInn",
                    "RepresentativeIpSnils",
                    "RepresentativeIpFirstName",
                    "RepresentativeIpLastName"
                };

            // инициализация полей подлежащих проверке, при условии выбран представитель ЮЛ
            _repUlFileds = new List<string>()
                {
                    "RepresentativeRegNumber",
                    "RepresentativeInn",
                    "RepresentativeUlName",
                    "RepresentativeUlShortName",
                    "RepresentativeUlKpp"
                };

            // инициализация полей подлежащих проверке, при условии выбран правообладатель ИП
            _polisyHolderIpFields = new List<string>()
                {
                    "PolicyholderIpFirstName",
                    "PolicyholderIpLastName",
                    "PolicyholderIpSnils"
                };

            // инициализация полей подлежащих проверке, при условии выбран правообладатель ЮЛ
            _polisyholderUlFields = new List<string>()
                {
                    "PolicyholderUlKpp",
                    "PolicyholderUlShortName",
                    "PolicyholderUlName"
                };

            // инициализация полей сведений о физ лице при условии выбран правообладатель Ип/ Юл или представитель ФЛ
            _policyHolderPhithFields = new List<string>()
                {
                     "PolicyHolderPhithLastName"
                   , "PolicyHolderPhithFirstName"
                   , "PolicyHolderPhithSnils"
                };
            // инициализация поля, подверженные проверке
            _valueCheckInfo =
                new Dictionary<string, ValueInfo>()
                    {
                    #region Инициализация полей, подлежащих проверки

                        {"RepresentativeEmployeeLastName", new ValueInfo()},
                        {"RepresentativeEmployeeFirstName", new ValueInfo()},
                        {"RepresentativeEmployeePosition", new ValueInfo()},
                        {"RepresentativeInn", new ValueInfo(10)},
                        {"RepresentativeRegNumber", new ValueInfo(10)},
                        {"RepresentativeEmail", new ValueInfo()},
                        {"RepresentativePhoneNumber", new ValueInfo()},
                        {"RepresentativeUlName", new ValueInfo(11)},
                        {"RepresentativeUlShortName", new ValueInfo(11)},
                        {"RepresentativeUlKpp", new ValueInfo(11)},
                        {"RepresentativeIpSnils", new ValueInfo(12)},
                        {"RepresentativeIpFirstName", new ValueInfo(12)},
                        {"RepresentativeIpLastName", new ValueInfo(12)},
                        {"PolicyholderEmail", new ValueInfo()},
                        {"PolicyholderInn", new ValueInfo()},
                        {"PolicyholderRegNumber", new ValueInfo()},
                        {"PolicyholderPhoneNumber", new ValueInfo()},
                        {"PolicyholderIpFirstName", new ValueInfo(21)},
                        {"PolicyholderIpLastName", new ValueInfo(21)},
                        {"PolicyholderIpPatronymic", new ValueInfo(21)},
                        {"PolicyholderIpSnils", new ValueInfo(21)},
                        {"PolicyholderUlKpp", new ValueInfo(22)},
                        {"PolicyholderUlShortName", new ValueInfo(22)},
                        {"PolicyholderUlName", new ValueInfo(22)},
                        {"PolicyHolderPhithLastName", new ValueInfo(123)},
                        {"PolicyHolderPhithFirstName", new ValueInfo(123)},
                        {"PolicyHolderPhithSnils", new ValueInfo(123)}
                        
                    #endregion
                    };
        }

        /// <summary>
        /// Инициализация представителя для последующей записи в фаил
        /// </summary>
        /// <returns>Документ для сохранения</returns>
        Edpfr CreateDocForSave()
        {
            // doc and UpupDoc are the same instance, so the pruning below changes the view model's
            // own document, not a copy.
            var doc = UpupDoc;

            // очистка не нужных значений для правообладателя
            if (_policyholderIsIp)
            {
                // Drops the Ul branch of an IP policyholder. Until this point both branches were
                // kept in step by the shared setters.
                UpupDoc.DocumentUpup.Policyholder.PolicyholderUl = null;
                // Removes the underscore placeholders that the input mask leaves in the INN, so a
                // partly masked value such as "12345_" becomes "12345".
                UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Inn = UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Inn.Replace("_", "");
                // Converts the masked phone text with HelperService.PhoneCheck and then
                // GetPhoneFromPattern before it is written.
                UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.PhoneNumber = HelperService.GetPhoneFromPattern(HelperService.PhoneCheck(UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.PhoneNumber));

            }
            else
            {
                UpupDoc.DocumentUpup.Policyholder.PolicyholderIp = null;
                UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Inn = UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Inn.Replace("_", "");
                UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.PhoneNumber = HelperService.GetPhoneFromPattern(HelperService.PhoneCheck(UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.PhoneNumber));
            }

            // Вычищение не нужных значений в представителе
            if (RepresentativeIsIp)
            {
                // For an IP representative only the Ip branch is kept, with the mask underscores
                // stripped from its INN and its phone converted in the same way as the
                // policyholder's.
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl = null;
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Inn = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Inn.Replace("_", "");
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.PhoneNumber = HelperService.GetPhoneFromPattern(HelperService.PhoneCheck(UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.PhoneNumber));
                // When physical-person data is included, the contacts live in the physical-person
                // block, and the copies in the Ip branch are removed. The loading constructor
                // relies on this when it reads the contacts back from that block.
                if (_needInfoAboutPhit)
                {
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.PhoneNumber = null;
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Email = null;
                }
            }
            else if (RepresentativeIsUl)
            {
                // The UL representative branch is handled the same way as the IP one, with the Ip
                // branch dropped.
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp = null;
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Inn = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Inn.Replace("_", "");
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.PhoneNumber = HelperService.GetPhoneFromPattern(HelperService.PhoneCheck(UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.PhoneNumber));
                if (_needInfoAboutPhit)
                {
                    // Same contact removal as for IP, so that on reload the contacts are taken
                    // from the physical-person block.
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.PhoneNumber = null;
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Email = null;
                }
            }
            else
            {
                // очищаем если стоит представитель ФЛ
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl = null;
                // An FL representative keeps neither the Ip nor the Ul branch; its data lives only
                // in the physical-person block.
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp = null;
            }

            // была ли отмечена галка " Документ удостоверяющий достоверность предиставителя и его полномочий имеется в распоряжении."
            if (!_needValidConfDoc)
            {
                // Unless a confirmation field was filled, or the block came with the loaded
                // document, the confirmation block is omitted.
                UpupDoc.DocumentUpup.ConfirmationAuthorityDocument = null;
            }
            else
            {
                // IssuedBy is overwritten from the policyholder whatever the user typed. For an IP
                // the text is "Last First Patronymic"; a null patronymic concatenates as empty and
                // leaves a trailing space. For a UL the short name is used, and the Ul branch is
                // still present on that path.
                UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.IssuedBy =
                    _policyholderIsIp
                        ? PolicyholderIpLastName + " " + PolicyholderIpFirstName + " " + PolicyholderIpPatronymic
                        : UpupDoc.DocumentUpup.Policyholder.PolicyholderUl?.ShortName;
            }

            // физ лицо но не выбрано указывать данные
            if (!_needInfoAboutPhit &&
                !RepresentativeIsFl)
            {
                // The physical-person block is dropped only when the user did not ask for it and
                // the representative is not FL.
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup = null;
            }
            else
            {
                // очищает позицию если в ней ничего не написано
                if (string.IsNullOrWhiteSpace(UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Position))
                {
                    // A blank or whitespace-only position is stored as null, not as an empty
                    // string.
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Position = null;
                }
                // The physical-person phone goes through the same pair of helpers as the other
                // phones.
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.PhoneNumber = HelperService.GetPhoneFromPattern(HelperService.PhoneCheck(UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.PhoneNumber));
            }

            // Returns the same pruned UpupDoc instance.
            return doc;
        }

        /// <summary>
        /// Метод, проверяющий соответсвует ли заполненное значение
        /// критериям о обязательном заполнении
        /// </summary>
        /// <returns>Соответствует ли заполненное значение критериям о необходимости заполнения</returns>
        bool CheckFieldCorrection()
        {
            // Starts out true and is cleared by any failing group. All groups are always checked,
            // so the bound controls are refreshed for every field.
            bool check;

            // загрузка параметров ошибок
            foreach (var valueObj in _valueCheckInfo)
            {
                // Turns on checking for every registered field and raises PropertyChanged, so the
                // bindings query the indexer again and show errors even on fields the user never
                // touched. Many indexer cases report an error only while Visible is set.
                valueObj.Value.SetVisible();
                RaisePropertyChanged(valueObj.Key);
            }

            // проверка инициализировано ли поле (для сохранения)
            check = true;

            #region Проверка полей подтверждающего документа

            // необходимо ли проверять подтверждающий документ
            if (_needValidConfDoc)
                foreach (var confirmationField in _confirmationDocument)
                {
                    // The indexer returns a non-empty string for an invalid field.
                    // _confirmationDocument entries are not keys in _valueCheckInfo, so they are
                    // re-raised here to show their error.
                    if (!string.IsNullOrEmpty(this[confirmationField]))
                    {
                        RaisePropertyChanged(confirmationField);
                        check = false;
                    }
                }

            #endregion

            #region Проверка об указании данных о ФЛ

            // проверяет требует ли указания данные о физ лице
            if (_needInfoAboutPhit || RepresentativeIsFl)
            {
                // All(...IsNullOrEmpty) is true only when no field in the group has an error, so
                // any single invalid physical-person field fails the check.
                if (
                    !
                        _policyHolderPhithFields.All(repIpFiled => string.IsNullOrEmpty(this[repIpFiled])))
                {
                    check = false;
                }
            }

            #endregion

            #region Проверка на наличие представителя ИП

            // Проверка на наличие представителя ИП
            if (RepresentativeIsIp &&
                !
                     _repIpFileds.All(repIpFiled => string.IsNullOrEmpty(this[repIpFiled])))
            {
                // The IP representative group: registration number, INN, SNILS, first name and
                // last name.
                check = false;
            }

            #endregion

            #region Проверка на наличе представителя юр лица

            // проверка на наличие представителя Юр лица
            if (RepresentativeIsUl &&
                !
                _repUlFileds.All(repUlFiled => string.IsNullOrEmpty(this[repUlFiled])))
            {
                // The UL representative group shares the registration number and INN keys with the
                // IP group and adds name, short name and KPP.
                check = false;
            }

            #endregion

            #region Проверка данных правообладателя Ип

            // проверка данных правообладателя Ип
            if (_policyholderIsIp &&
                !
                _polisyHolderIpFields.All(porPolisyHolderIpField => string.IsNullOrEmpty(this[porPolisyHolderIpField])))
            {
                // IP policyholder fields are required only while _policyholderIsIp is set; the UL
                // fields below are required only when it is not.
                check = false;
            }

            #endregion

            #region Проверка данных Юр лица о правообладателя

            // проверка данных Юр лица о правообладателе
            if (!_policyholderIsIp &&
                !
                 _polisyholderUlFields.All(polisyholderUlField => string.IsNullOrEmpty(this[polisyholderUlField])))
            {
                check = false;
            }

            #endregion

            #region Проверка общих полей

            // проверка общих полей
            if (
                          !_valueCheckInfo.Where(valueInfo => valueInfo.Value.TypeOf == (int)RequiredFidlsTypeEnum.Common).All(q => string.IsNullOrEmpty(this[q.Key])))
            {
                // Fields whose ValueInfo TypeOf equals RequiredFidlsTypeEnum.Common are checked
                // whatever the policyholder or representative kind.
                check = false;
            }

            #endregion
            // Each this[...] call above also records its result through SetGoodParametrs and
            // refreshes RequiredFieldsVisbility, so the warning icon matches this outcome.
            return check;
        }

        #endregion

        #region PublicMethods

        /// <summary>
        /// Функция, конфигурирующая команды
        /// </summary>
        private void ConfigCommand()
        {
            // On Save, the document is validated first. If that passes, it is pruned, serialized
            // and the window is closed. If it fails, a message box is shown and the document and
            // form stay as they are.
            SaveDoc = new RelayCommand(o =>
                {
                    // проверка корректости данных, введенных пользователем
                    if (CheckFieldCorrection())
                    {
                        // сохранение документа
                        _serializer.Serialize(CreateDocForSave());

                        // закрытие формы об отправке заявления
                        SenderOrganizationParametrs.Window.Close();
                    }
                    else
                    {
                        // The box only asks the user to fill in all data; the individual fields
                        // show their own errors through the indexer.
                        MessageBox.Show("Необходимо заполнить все данные", @"Электронный документооборот ПФР", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }

                }
                    );
        }

        /// <summary>
        /// Int form of RepresentativeTypeEnum, bound by the form. The setter also raises
        /// NeedInfoAboutPhit, because that getter depends on RepresentativeIsFl. It recomputes the
        /// icon because the set of required groups changes: switching to 2 (FL) makes the
        /// physical-person fields required.
        /// </summary>
        public int RepresentativeType
        {
            get
            {
                return _representativeType;
            }
            set
            {
                _representativeType = value;
                RaisePropertyChanged(() => RepresentativeType);
                RaisePropertyChanged(() => NeedInfoAboutPhit);
                RequiredFieldsVisbility = !CheckNeedIconError();
            }
        }

        /// <summary>
        /// Публичная функция возвращающая представитель является ИП
        /// </summary>
        /// <returns>Является ли представитель ИП</returns>
        public bool RepresentativeIsIp => RepresentativeType == (int)RepresentativeTypeEnum.IP;

        /// <summary>
        /// Публичная функция проверяющая, является ли представитель ЮЛ
        /// </summary>
        /// <returns>является ли представитель ЮЛ</returns>
        public bool RepresentativeIsUl => RepresentativeType == (int)RepresentativeTypeEnum.UL;

        /// <summary>
        /// Публичная функция проверяющая, является ли представитель ФЛ
        /// </summary>
        /// <returns>является ли представитель ФЛ</returns>
        public bool RepresentativeIsFl => RepresentativeType == (int)RepresentativeTypeEnum.FL;

        /// <summary>
        /// Int form of the physical-person flag, either 0 or 1. The getter returns 1 when the flag
        /// is set or the representative is FL, so setting 0 while FL still reads 1. The setter
        /// treats only 1 as true.
        /// </summary>
        public int NeedInfoAboutPhit
        {
            get
            {
                return !_needInfoAboutPhit && !RepresentativeIsFl ? 0 : 1;
            }
            set
            {
                _needInfoAboutPhit = value == 1;
                RaisePropertyChanged(() => NeedInfoAboutPhit);
            }
        }

        /// <summary>
        /// Changing this flag changes only which branch is validated and kept on save. Both
        /// policyholder branches stay in the document and are kept in step by the shared setters.
        /// </summary>
        public bool PolicyholderIsIp
        {
            get
            {
                return _policyholderIsIp;
            }
            set
            {
                _policyholderIsIp = value;
                RaisePropertyChanged(() => PolicyholderIsIp);
            }
        }

        #endregion



        #region Свойства подтверждающего документа
        /// <summary>
        /// Recomputes _needValidConfDoc. When name, number and start date are all empty, the flag
        /// follows whether a stop date is set; otherwise it is true. need forces it to true. The
        /// three fields are re-raised in both cases, so their required-field errors appear or
        /// vanish at once.
        /// </summary>
        void CheckThatNeedValidConfirmationDocName(bool need = false)
        {
            if (string.IsNullOrEmpty(ConfirmationDocumentName) &&
                string.IsNullOrEmpty(ConfirmationDocumentNumber) &&
                ConfirmationDocumentStartDate == null)
            {
                _needValidConfDoc = ConfirmationDocumentStopDate != null;
                foreach (var confirmationMember in _confirmationDocument)
                {
                    RaisePropertyChanged(confirmationMember);
                }
            }
            else
            {
                _needValidConfDoc = true;
                foreach (var confirmationMember in _confirmationDocument)
                {
                    RaisePropertyChanged(confirmationMember);
                }
            }

            if (need && !_needValidConfDoc)
            {
                _needValidConfDoc = true;
            }
        }

        /// <summary>
        /// Confirmation document name. The setter recomputes the flag before notifying, so the
        /// indexer sees the new state.
        /// </summary>
        public string ConfirmationDocumentName
        {
            get
            {
                return UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.Name;
            }
            set
            {
                UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.Name = value;
                CheckThatNeedValidConfirmationDocName();
                RaisePropertyChanged(() => ConfirmationDocumentName);
            }
        }

        /// <summary>
        /// Confirmation document number; handled the same way as the name.
        /// </summary>
        public string ConfirmationDocumentNumber
        {
            get
            {
                return UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.Number;
            }
            set
            {
                UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.Number = value;
                CheckThatNeedValidConfirmationDocName();
                RaisePropertyChanged(() => ConfirmationDocumentNumber);
            }
        }

        /// <summary>
        /// The getter returns the raw stored "yyyy-MM-dd" string. The setter reacts only to empty
        /// text, by clearing the start date; non-empty text is ignored here and reaches the
        /// document only through ConfirmationDocumentStartDate.
        /// </summary>
        public string ConfirmationDocumentStartDateText
        {
            get
            {
                return UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.ActionStartDate;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    ConfirmationDocumentStartDate = null;
                    CheckThatNeedValidConfirmationDocName();
                }
            }
        }

        /// <summary>
        /// The date is stored as text in the document and parsed here with the exact "yyyy-MM-dd"
        /// pattern in the invariant culture. A stored value in any other form makes ParseExact
        /// throw FormatException.
        /// </summary>
        public DateTime? ConfirmationDocumentStartDate
        {
            get
            {
                var t = UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.ActionStartDate;
                return !string.IsNullOrEmpty(t)
                    ? DateTime.ParseExact(UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.ActionStartDate,
                                          "yyyy-MM-dd", CultureInfo.InvariantCulture)
                    : new DateTime?();
            }
            set
            {
                if (value != null)
                {
                    // Writes only the date part as "yyyy-MM-dd". Both date properties are raised,
                    // because validating the start date compares it with the stop date.
                    UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.ActionStartDate = ((DateTime)value).ToString("yyyy-MM-dd");
                    CheckThatNeedValidConfirmationDocName();
                    RaisePropertyChanged(() => ConfirmationDocumentStartDate);
                    RaisePropertyChanged(() => ConfirmationDocumentStopDate);
                }
                else
                {
                    // Clearing the start date may turn the need flag off if name, number and stop
                    // date are also empty.
                    UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.ActionStartDate = null;
                    CheckThatNeedValidConfirmationDocName();
                }

            }
        }

        /// <summary>
        /// The stop-date counterpart of ConfirmationDocumentStartDateText: it returns the raw
        /// stored string and handles only empty text.
        /// </summary>
        public string ConfirmationDocumentStopDateText
        {
            get
            {
                return UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.ExpirationDate;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    ConfirmationDocumentStopDate = null;
                    CheckThatNeedValidConfirmationDocName();
                }
            }
        }

        /// <summary>
        /// The stop date is parsed and stored in the same "yyyy-MM-dd" form as the start date.
        /// </summary>
        public DateTime? ConfirmationDocumentStopDate
        {
            get
            {
                var t = UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.ExpirationDate;
                return !string.IsNullOrEmpty(t)
                    ? DateTime.ParseExact(UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.ExpirationDate,
                                          "yyyy-MM-dd", CultureInfo.InvariantCulture)
                    : new DateTime?();
            }
            set
            {
                if (value != null)
                {
                    UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.ExpirationDate = ((DateTime)value).ToString("yyyy-MM-dd");
                    // Setting a stop date always makes the confirmation block required; true is
                    // passed to force the flag.
                    CheckThatNeedValidConfirmationDocName(true);
                    RaisePropertyChanged(() => ConfirmationDocumentStartDate);
                    RaisePropertyChanged(() => ConfirmationDocumentStopDate);
                }
                else
                {
                    // Clearing the stop date recomputes the flag without forcing it, so it turns
                    // false if no other confirmation field is set.
                    UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.ExpirationDate = null;
                    CheckThatNeedValidConfirmationDocName();
                }

            }
        }

        /// <summary>
        /// Editable on the form, but CreateDocForSave replaces the value with the policyholder's
        /// name whenever the block is kept.
        /// </summary>
        public string ConfirmationDocumentIssuedBy
        {
            get
            {
                return UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.IssuedBy;
            }
            set
            {
                UpupDoc.DocumentUpup.ConfirmationAuthorityDocument.IssuedBy = value;
                RaisePropertyChanged(() => ConfirmationDocumentIssuedBy);
            }
        }

        /// <summary>
        /// Returns the current local time on every read.
        /// </summary>
        public DateTime DateNowMinusOne => DateTime.Now;

        /// <summary>
        /// Also returns the current local time on every read.
        /// </summary>
        public DateTime DateNowPlusOne => DateTime.Now;
        #endregion

        #region Свойства правообладателя
        /// <summary>
        /// The getter reads the Ul branch and the setter writes both policyholder branches, so the
        /// value survives whichever branch CreateDocForSave keeps. Both branches must therefore be
        /// non-null while the form is open.
        /// </summary>
        public string PolicyholderInn
        {
            get
            {
                return UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Inn;
            }
            set
            {
                // Turns on checking before the value is stored, so the field is validated from the
                // user's first edit.
                _valueCheckInfo["PolicyholderInn"].SetVisible();
                UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Inn = UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Inn = value;
                RaisePropertyChanged(() => PolicyholderInn);
            }
        }

        public string PolicyholderRegNumber
        {
            get
            {
                return UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.RegNumber;
            }
            set
            {
                _valueCheckInfo["PolicyholderRegNumber"].SetVisible();
                UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.RegNumber = UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.RegNumber = value;
                RaisePropertyChanged(() => PolicyholderRegNumber);
            }
        }

        /// <summary>
        /// An empty string is stored as null in both branches, so a cleared email is absent, not
        /// blank.
        /// </summary>
        public string PolicyholderEmail
        {
            get
            {
                return UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Email;
            }
            set
            {
                _valueCheckInfo["PolicyholderEmail"].SetVisible();
                if (string.IsNullOrEmpty(value))
                    UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Email = UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Email = null;
                else
                    UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Email = UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Email = value;

                RaisePropertyChanged(() => PolicyholderEmail);
            }
        }

        /// <summary>
        /// Stored into both branches; an empty string becomes null. The masked text is converted
        /// only on save.
        /// </summary>
        public string PolicyholderPhoneNumber
        {
            get
            {
                return UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.PhoneNumber;
            }
            set
            {
                _valueCheckInfo["PolicyholderPhoneNumber"].SetVisible();
                if (string.IsNullOrEmpty(value))
                    UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.PhoneNumber = UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.PhoneNumber = null;
                else
                    UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.PhoneNumber = UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.PhoneNumber = value;
                RaisePropertyChanged(() => PolicyholderPhoneNumber);
            }
        }

        /// <summary>
        /// Exists only on the Ul branch; it is validated only when the policyholder is not IP.
        /// </summary>
        public string PolicyholderUlName
        {
            get
            {
                return UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Name;
            }
            set
            {
                _valueCheckInfo["PolicyholderUlName"].SetVisible();
                UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Name = value;
                RaisePropertyChanged(() => PolicyholderUlName);
            }
        }

        /// <summary>
        /// UL short name. CreateDocForSave also uses it as IssuedBy of the confirmation document.
        /// </summary>
        public string PolicyholderUlShortName
        {
            get
            {
                return UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.ShortName;
            }
            set
            {
                _valueCheckInfo["PolicyholderUlShortName"].SetVisible();
                UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.ShortName = value;
                RaisePropertyChanged(() => PolicyholderUlShortName);
            }
        }

        /// <summary>
        /// UL KPP; the indexer matches it against RegexMasks.MaskOfKpp after removing mask
        /// underscores.
        /// </summary>
        public string PolicyholderUlKpp
        {
            get
            {
                return UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Kpp;
            }
            set
            {
                _valueCheckInfo["PolicyholderUlKpp"].SetVisible();
                UpupDoc.DocumentUpup.Policyholder.PolicyholderUl.Kpp = value;
                RaisePropertyChanged(() => PolicyholderUlKpp);
            }
        }

        /// <summary>
        /// Exists only on the Ip branch. The indexer validates it with CheckSnils.SnilsChecker
        /// after removing mask underscores.
        /// </summary>
        public string PolicyholderIpSnils
        {
            get
            {
                return UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Snils;
            }
            set
            {
                _valueCheckInfo["PolicyholderIpSnils"].SetVisible();
                UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Snils = value;
                RaisePropertyChanged(() => PolicyholderIpSnils);
            }
        }

        /// <summary>
        /// IP first name. Along with the last name and patronymic, it forms IssuedBy on save for an
        /// IP policyholder.
        /// </summary>
        public string PolicyholderIpFirstName
        {
            get
            {
                return UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Fio.FirstName;
            }
            set
            {
                _valueCheckInfo["PolicyholderIpFirstName"].SetVisible();
                UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Fio.FirstName = value;
                RaisePropertyChanged(() => PolicyholderIpFirstName);
            }
        }

        public string PolicyholderIpLastName
        {
            get
            {
                return UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Fio.LastName;
            }
            set
            {
                _valueCheckInfo["PolicyholderIpLastName"].SetVisible();
                UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Fio.LastName = value;
                RaisePropertyChanged(() => PolicyholderIpLastName);
            }
        }

        /// <summary>
        /// The patronymic has a ValueInfo entry, but the indexer has no case for it, so it never
        /// produces an error.
        /// </summary>
        public string PolicyholderIpPatronymic
        {
            get
            {
                return UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Fio.Patronymic;
            }
            set
            {
                _valueCheckInfo["PolicyholderIpPatronymic"].SetVisible();
                UpupDoc.DocumentUpup.Policyholder.PolicyholderIp.Fio.Patronymic = value;
                RaisePropertyChanged(() => PolicyholderIpPatronymic);
            }
        }
        #endregion

        #region Свойства представителя
        /// <summary>
        /// The employee fields live in RepresentativeEmployee, outside the representative branches,
        /// so they are kept whatever the representative kind.
        /// </summary>
        public string RepresentativeEmployeePosition
        {
            get
            {
                return UpupDoc.DocumentUpup.RepresentativeEmployee.Position;
            }
            set
            {
                _valueCheckInfo["RepresentativeEmployeePosition"].SetVisible();
                UpupDoc.DocumentUpup.RepresentativeEmployee.Position = value;
                RaisePropertyChanged(() => RepresentativeEmployeePosition);
            }
        }

        public string RepresentativeEmployeeFirstName
        {
            get
            {
                return UpupDoc.DocumentUpup.RepresentativeEmployee.Fio.FirstName;
            }
            set
            {
                _valueCheckInfo["RepresentativeEmployeeFirstName"].SetVisible();
                UpupDoc.DocumentUpup.RepresentativeEmployee.Fio.FirstName = value;
                RaisePropertyChanged(() => RepresentativeEmployeeFirstName);
            }
        }

        public string RepresentativeEmployeeLastName
        {
            get
            {
                return UpupDoc.DocumentUpup.RepresentativeEmployee.Fio.LastName;
            }
            set
            {
                _valueCheckInfo["RepresentativeEmployeeLastName"].SetVisible();
                UpupDoc.DocumentUpup.RepresentativeEmployee.Fio.LastName = value;
                RaisePropertyChanged(() => RepresentativeEmployeeLastName);
            }
        }

        /// <summary>
        /// Not registered in _valueCheckInfo and not validated; the patronymic is optional.
        /// </summary>
        public string RepresentativeEmployeePatronymic
        {
            get
            {
                return UpupDoc.DocumentUpup.RepresentativeEmployee.Fio.Patronymic;
            }
            set
            {
                UpupDoc.DocumentUpup.RepresentativeEmployee.Fio.Patronymic = value;
                RaisePropertyChanged(() => RepresentativeEmployeePatronymic);
            }
        }

        /// <summary>
        /// The getter reads the Ip branch and the setter writes both Ip and Ul, so the INN is kept
        /// whichever kind is saved. The physical-person block has no INN.
        /// </summary>
        public string RepresentativeInn
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Inn;
            }
            set
            {
                _valueCheckInfo["RepresentativeInn"].SetVisible();
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Inn = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Inn = value;
                RaisePropertyChanged(() => RepresentativeInn);
            }
        }

        /// <summary>
        /// Registration number shared by the Ip and Ul representative branches, like the INN.
        /// </summary>
        public string RepresentativeRegNumber
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.RegNumber;
            }
            set
            {
                _valueCheckInfo["RepresentativeRegNumber"].SetVisible();
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.RegNumber = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.RegNumber = value;
                RaisePropertyChanged(() => RepresentativeRegNumber);

            }
        }

        /// <summary>
        /// Written to all three representative branches, since the one that keeps the email on save
        /// depends on the representative kind and the physical-person flag. An empty string is
        /// stored as null.
        /// </summary>
        public string RepresentativeEmail
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Email;
            }
            set
            {
                _valueCheckInfo["RepresentativeEmail"].SetVisible();
                if (string.IsNullOrEmpty(value))
                {
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Email = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Email = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Email = null;
                }
                else
                {
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Email = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Email = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Email = value;
                }
                RaisePropertyChanged(() => RepresentativeEmail);
            }
        }

        /// <summary>
        /// Written to all three branches, like the email. The getter reads the Ip copy.
        /// </summary>
        public string RepresentativePhoneNumber
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.PhoneNumber;
            }
            set
            {
                _valueCheckInfo["RepresentativePhoneNumber"].SetVisible();
                if (string.IsNullOrEmpty(value))
                {
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.PhoneNumber = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.PhoneNumber = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.PhoneNumber = null;
                }
                else
                {
                    UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.PhoneNumber = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.PhoneNumber = UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.PhoneNumber = value;
                }
                RaisePropertyChanged(() => RepresentativePhoneNumber);
            }
        }

        /// <summary>
        /// Exists only on the Ul branch; validated only while the representative is UL.
        /// </summary>
        public string RepresentativeUlName
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Name;
            }
            set
            {
                _valueCheckInfo["RepresentativeUlName"].SetVisible();
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Name = value;
                RaisePropertyChanged(() => RepresentativeUlName);
            }
        }

        public string RepresentativeUlShortName
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.ShortName;
            }
            set
            {
                _valueCheckInfo["RepresentativeUlShortName"].SetVisible();
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.ShortName = value;
                RaisePropertyChanged(() => RepresentativeUlShortName);
            }
        }

        /// <summary>
        /// Representative KPP; validated only while the representative is UL.
        /// </summary>
        public string RepresentativeUlKpp
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Kpp;
            }
            set
            {
                _valueCheckInfo["RepresentativeUlKpp"].SetVisible();
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeUl.Kpp = value;
                RaisePropertyChanged(() => RepresentativeUlKpp);
            }
        }

        /// <summary>
        /// Exists only on the Ip branch; validated only while the representative is IP.
        /// </summary>
        public string RepresentativeIpSnils
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Snils;
            }
            set
            {
                _valueCheckInfo["RepresentativeIpSnils"].SetVisible();
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Snils = value;
                RaisePropertyChanged(() => RepresentativeIpSnils);
            }
        }

        public string RepresentativeIpFirstName
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Fio.FirstName;
            }
            set
            {
                _valueCheckInfo["RepresentativeIpFirstName"].SetVisible();
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Fio.FirstName = value;
                RaisePropertyChanged(() => RepresentativeIpFirstName);
            }
        }

        public string RepresentativeIpLastName
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Fio.LastName;
            }
            set
            {
                _valueCheckInfo["RepresentativeIpLastName"].SetVisible();
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Fio.LastName = value;
                RaisePropertyChanged(() => RepresentativeIpLastName);
            }
        }

        /// <summary>
        /// The patronymic is not registered for validation.
        /// </summary>
        public string RepresentativeIpPatronymic
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Fio.Patronymic;
            }
            set
            {
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativeIp.Fio.Patronymic = value;
                RaisePropertyChanged(() => RepresentativeIpPatronymic);
            }
        }
        #endregion

        #region Свойства сведений о физ лице


        /// <summary>
        /// These properties are stored in AuthorizedRepresentative.RepresentativePhysFaceUpup, not
        /// in the policyholder. They are required while _needInfoAboutPhit is set or the
        /// representative is FL.
        /// </summary>
        public string PolicyHolderPhithLastName
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Fio.LastName;
            }
            set
            {
                _valueCheckInfo["PolicyHolderPhithLastName"].SetVisible();
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Fio.LastName = value;
                RaisePropertyChanged(() => PolicyHolderPhithLastName);
            }
        }

        public string PolicyHolderPhithFirstName
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Fio.FirstName;
            }
            set
            {
                _valueCheckInfo["PolicyHolderPhithFirstName"].SetVisible();
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Fio.FirstName = value;
                RaisePropertyChanged(() => PolicyHolderPhithFirstName);
            }
        }

        /// <summary>
        /// The patronymic is not registered in _valueCheckInfo and is never validated.
        /// </summary>
        public string PolicyHolderPhithPatronymic
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Fio.Patronymic;
            }
            set
            {
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Fio.Patronymic = value;
                RaisePropertyChanged(() => PolicyHolderPhithPatronymic);
            }
        }

        /// <summary>
        /// Not validated; a blank position is turned into null on save.
        /// </summary>
        public string PolicyHolderPhithPosition
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Position;
            }
            set
            {
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Position = value;
                RaisePropertyChanged(() => PolicyHolderPhithPosition);
            }
        }

        /// <summary>
        /// Validated by DataChecker.CheckSnils once checking for it is on.
        /// </summary>
        public string PolicyHolderPhithSnils
        {
            get
            {
                return UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Snils;
            }
            set
            {
                _valueCheckInfo["PolicyHolderPhithSnils"].SetVisible();
                UpupDoc.DocumentUpup.AuthorizedRepresentative.RepresentativePhysFaceUpup.Snils = value;
                RaisePropertyChanged(() => PolicyHolderPhithSnils);
            }
        }
        #endregion

        public ICommand PolicyholderChangeUrAddress { get; set; }

        public ICommand RepresentativeChangeUrAddress { get; set; }

        public ICommand PolicyholderChangeRealAddress { get; set; }

        public ICommand RepresentativeChangeRealAddress { get; set; }

        /// <summary>
        /// Assigned in ConfigCommand, which both constructors call.
        /// </summary>
        public ICommand SaveDoc { get; set; }

        #region Валидация



        /// <summary>
        /// IDataErrorInfo validation. It returns the property name as the error text, or an empty
        /// string when the field is valid. Many cases report an error only after SetVisible has
        /// been called, so untouched fields stay clean. Empty registration numbers, INNs and KPPs
        /// are flagged regardless. For any name registered in _valueCheckInfo, the result is also
        /// stored and the warning icon is recomputed.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // An empty string means no error; names that match no case return it unchanged.
                var result = "";

                switch (columnName)
                {

                    #region проверка полей, принадлежащих сведениям о физ лице

                    case "PolicyHolderPhithLastName":
                        // DataChecker.CheckStringParametrs decides validity; a failure is reported
                        // only once checking for the field is on.
                        if (!DataChecker.CheckStringParametrs(PolicyHolderPhithLastName) && _valueCheckInfo["PolicyHolderPhithLastName"].Visible)
                        {
                            result = "PolicyHolderPhithLastName";
                        }
                        break;

                    case "PolicyHolderPhithFirstName":
                        if (!DataChecker.CheckStringParametrs(PolicyHolderPhithFirstName) && _valueCheckInfo["PolicyHolderPhithFirstName"].Visible)
                        {
                            result = "PolicyHolderPhithFirstName";
                        }
                        break;

                    case "PolicyHolderPhithSnils":
                        if (!DataChecker.CheckSnils(PolicyHolderPhithSnils) && _valueCheckInfo["PolicyHolderPhithSnils"].Visible)
                        {
                            result = "PolicyHolderPhithSnils";
                        }
                        break;
                    #endregion

                    #region Проверка полей подтверждающего документа

                    case "ConfirmationDocumentName":
                        // Confirmation fields are checked only while _needValidConfDoc is set;
                        // otherwise they are always valid.
                        if (!_needValidConfDoc)
                        {
                            result = "";
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(ConfirmationDocumentName))
                            {
                                result = "ConfirmationDocumentName";
                            }
                        }

                        break;

                    case "ConfirmationDocumentNumber":
                        if (!_needValidConfDoc)
                        {
                            result = "";
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(ConfirmationDocumentNumber))
                            {
                                result = "ConfirmationDocumentNumber";
                            }
                        }
                        break;

                    case "ConfirmationDocumentStartDate":
                        if (!_needValidConfDoc)
                        {
                            result = "";
                        }
                        else
                        {
                            if (ConfirmationDocumentStartDate == null)
                            {
                                result = "ConfirmationDocumentStartDate";
                            }
                            else
                            {
                                // A start date later than today is an error, whatever the time of
                                // day, because only the dates are compared.
                                if (((DateTime)ConfirmationDocumentStartDate).Date > DateTime.Now.Date)
                                {
                                    result = "ConfirmationDocumentStartDate";
                                }
                                // A stop date earlier than the start date is also reported on the
                                // start-date field.
                                if (ConfirmationDocumentStopDate != null && ConfirmationDocumentStopDate < ConfirmationDocumentStartDate)
                                {
                                    result = "ConfirmationDocumentStartDate";
                                }
                            }
                        }
                        break;

                    case "ConfirmationDocumentStopDate":
                        if (!_needValidConfDoc)
                        {
                            result = "";
                        }
                        else
                        {
                            // A stop date before today is an error; an empty stop date is
                            // accepted.
                            if (ConfirmationDocumentStopDate != null &&
                                ((DateTime)ConfirmationDocumentStopDate).Date < DateTime.Now.Date)
                            {
                                result = "ConfirmationDocumentStopDate";
                            }
                        }

                        break;
                    #endregion

                    #region Проверка полей представителя

                    case "RepresentativeEmployeeLastName":
                        if (string.IsNullOrEmpty(RepresentativeEmployeeLastName) && _valueCheckInfo["RepresentativeEmployeeLastName"].Visible)
                        {
                            result = "RepresentativeEmployeeLastName";
                        }
                        break;

                    case "RepresentativeEmployeeFirstName":
                        if (string.IsNullOrEmpty(RepresentativeEmployeeFirstName) && _valueCheckInfo["RepresentativeEmployeeFirstName"].Visible)
                        {
                            result = "RepresentativeEmployeeFirstName";
                        }

                        break;

                    case "RepresentativeEmployeePosition":
                        if (string.IsNullOrEmpty(RepresentativeEmployeePosition) && _valueCheckInfo["RepresentativeEmployeePosition"].Visible)
                        {
                            result = "RepresentativeEmployeePosition";
                        }

                        break;

                    case "RepresentativeRegNumber":
                        // An empty number is flagged even before the field is touched; a mismatch
                        // with RegexMasks.MaskOfRegNumber is flagged only after SetVisible.
                        if (string.IsNullOrEmpty(RepresentativeRegNumber))
                        {
                            result = "RepresentativeRegNumber";
                        }
                        else if (!Regex.IsMatch(RepresentativeRegNumber.Replace("_", ""), RegexMasks.MaskOfRegNumber) && _valueCheckInfo["RepresentativeRegNumber"].Visible)
                        {
                            result = "RepresentativeRegNumber";
                        }
                        break;

                    case "PolicyholderRegNumber":
                        if (string.IsNullOrEmpty(PolicyholderRegNumber))
                        {
                            result = "PolicyholderRegNumber";
                        }
                        else if (!Regex.IsMatch(PolicyholderRegNumber.Replace("_", ""), RegexMasks.MaskOfRegNumber) && _valueCheckInfo["PolicyholderRegNumber"].Visible)
                        {
                            result = "PolicyholderRegNumber";
                        }
                        break;


                    // The mask depends on the representative kind: IP uses MaskOfIpInn, while UL
                    // and FL both use MaskOfYrInn. Mask underscores are removed before matching.
                    case "RepresentativeInn":
                        if (string.IsNullOrEmpty(RepresentativeInn))
                        {
                            result = "RepresentativeInn";
                        }
                        else if (_valueCheckInfo["RepresentativeInn"].Visible)
                        {
                            if (RepresentativeIsIp)
                            {
                                if (!Regex.IsMatch(RepresentativeInn.Replace("_", ""), RegexMasks.MaskOfIpInn))
                                {
                                    result = "RepresentativeInn";
                                }
                            }
                            else
                            {
                                if (!Regex.IsMatch(RepresentativeInn.Replace("_", ""), RegexMasks.MaskOfYrInn))
                                {
                                    result = "RepresentativeInn";
                                }
                            }
                        }
                        break;

                    // The policyholder INN is checked without a Visible condition. The mask is
                    // chosen from PolicyholderIsIp, the same flag that set the policyholder kind
                    // from the INN length.
                    case "PolicyholderInn":
                        if (string.IsNullOrEmpty(PolicyholderInn))
                        {
                            result = "PolicyholderInn";
                        }
                        else if (PolicyholderIsIp)
                        {
                            if (!Regex.IsMatch(PolicyholderInn.Replace("_", ""), RegexMasks.MaskOfIpInn))
                            {
                                result = "PolicyholderInn";
                            }
                        }
                        else
                        {
                            if (!Regex.IsMatch(PolicyholderInn.Replace("_", ""), RegexMasks.MaskOfYrInn))
                            {
                                result = "PolicyholderInn";
                            }
                        }
                        break;

                    // The email is optional: empty is valid, and otherwise it must match
                    // RegexMasks.MailMasks, ignoring case.
                    case "RepresentativeEmail":
                        if (string.IsNullOrEmpty(RepresentativeEmail))
                        {
                            result = "";
                        }
                        else if (!Regex.IsMatch(RepresentativeEmail, RegexMasks.MailMasks, RegexOptions.IgnoreCase))
                        {
                            result = "RepresentativeEmail";
                        }
                        break;

                    case "RepresentativePhoneNumber":
                        // The untouched mask text "8 (___) ___-__-__" counts as empty, so a phone
                        // the user never typed is valid.
                        if (string.IsNullOrEmpty(RepresentativePhoneNumber) || RepresentativePhoneNumber.Equals("8 (___) ___-__-__"))
                        {
                            result = "";
                        }
                        else if (!Regex.IsMatch(RepresentativePhoneNumber, RegexMasks.TelephoneMask))
                        {
                            result = "RepresentativePhoneNumber";
                        }
                        break;

                    #endregion

                    #region Проверка полей Правообладателя

                    // The policyholder phone follows the same rules: the untouched mask text or an
                    // empty value is valid, and anything else must match RegexMasks.TelephoneMask.
                    case "PolicyholderPhoneNumber":
                        if (string.IsNullOrEmpty(PolicyholderPhoneNumber) || PolicyholderPhoneNumber.Equals("8 (___) ___-__-__"))
                        {
                            result = "";
                        }
                        else if (!Regex.IsMatch(PolicyholderPhoneNumber, RegexMasks.TelephoneMask))
                        {
                            result = "PolicyholderPhoneNumber";
                        }
                        break;

                    case "PolicyholderEmail":
                        if (string.IsNullOrEmpty(PolicyholderEmail))
                        {
                            result = "";
                        }
                        else if (!Regex.IsMatch(PolicyholderEmail, RegexMasks.MailMasks, RegexOptions.IgnoreCase))
                        {
                            result = "PolicyholderEmail";
                        }
                        break;

                    // UL policyholder fields are never errors while the policyholder is IP.
                    case "PolicyholderUlShortName":
                        if (PolicyholderIsIp)
                            result = string.Empty;
                        else if (string.IsNullOrEmpty(PolicyholderUlShortName) && _valueCheckInfo["PolicyholderUlShortName"].Visible)
                        {
                            result = "PolicyholderUlShortName";
                        }
                        break;

                    case "PolicyholderUlName":
                        if (PolicyholderIsIp)
                            result = string.Empty;
                        else if (string.IsNullOrEmpty(PolicyholderUlName) && _valueCheckInfo["PolicyholderUlName"].Visible)
                        {
                            result = "PolicyholderUlShortName";
                        }
                        break;

                    // The KPP is required for a UL policyholder; after mask underscores are
                    // removed, it must match RegexMasks.MaskOfKpp.
                    case "PolicyholderUlKpp":
                        if (PolicyholderIsIp)
                        {
                            result = string.Empty;
                            break;
                        }
                        result = string.Empty;
                        if (string.IsNullOrEmpty(PolicyholderUlKpp))
                        {
                            result = "PolicyholderUlKpp";
                        }
                        else if (!Regex.IsMatch(PolicyholderUlKpp.Replace("_", ""), RegexMasks.MaskOfKpp) && _valueCheckInfo["PolicyholderUlKpp"].Visible)
                        {
                            result = "PolicyholderUlKpp";
                        }
                        break;

                    // Only an IP policyholder is checked. In the second branch Visible is tested
                    // before Replace, so a null SNILS on an untouched field is never dereferenced.
                    case "PolicyholderIpSnils":
                        if (PolicyholderIsIp)
                        {
                            if (string.IsNullOrEmpty(PolicyholderIpSnils) && _valueCheckInfo["PolicyholderIpSnils"].Visible)
                            {
                                result = "PolicyholderIpSnils";
                            }

                            else if (
                               _valueCheckInfo["PolicyholderIpSnils"].Visible && !CheckSnils.SnilsChecker(PolicyholderIpSnils.Replace("_", "")))
                            {
                                result = "PolicyholderIpSnils";
                            }
                        }
                        break;

                    // The IP name fields are required only for an IP policyholder, and only after
                    // checking for them is on.
                    case "PolicyholderIpLastName":
                        if (PolicyholderIsIp && string.IsNullOrEmpty(PolicyholderIpLastName) && _valueCheckInfo["PolicyholderIpLastName"].Visible)
                        {
                            result = "PolicyholderIpLastName";
                        }
                        break;

                    case "PolicyholderIpFirstName":
                        if (PolicyholderIsIp && string.IsNullOrEmpty(PolicyholderIpFirstName) && _valueCheckInfo["PolicyholderIpFirstName"].Visible)
                        {
                            result = "PolicyholderIpFirstName";
                        }
                        break;
                    #endregion

                    #region Проверка полей представителя Юр лица

                    // The UL representative names are required only while the representative kind
                    // is UL.
                    case "RepresentativeUlName":
                        if (RepresentativeIsUl && string.IsNullOrEmpty(RepresentativeUlName) && _valueCheckInfo["RepresentativeUlName"].Visible)
                        {
                            result = "RepresentativeUlName";
                        }
                        break;

                    case "RepresentativeUlShortName":
                        if (RepresentativeIsUl && string.IsNullOrEmpty(RepresentativeUlShortName) && _valueCheckInfo["RepresentativeUlShortName"].Visible)
                        {
                            result = "RepresentativeUlShortName";
                        }
                        break;
                    #endregion

                    #region Проверка полей представителя Ип

                    // The IP representative names are required only while the representative kind
                    // is IP.
                    case "RepresentativeIpFirstName":
                        if (RepresentativeIsIp && string.IsNullOrEmpty(RepresentativeIpFirstName) && _valueCheckInfo["RepresentativeIpFirstName"].Visible)
                        {
                            result = "RepresentativeIpFirstName";
                        }
                        break;

                    case "RepresentativeIpLastName":
                        if (RepresentativeIsIp && string.IsNullOrEmpty(RepresentativeIpLastName) && _valueCheckInfo["RepresentativeIpLastName"].Visible)
                        {
                            result = "RepresentativeIpLastName";
                        }
                        break;

                    case "RepresentativeIpSnils":
                        // IsNullOrEmpty is tested before Replace, and || stops there for an empty
                        // value, so SnilsChecker only ever sees a non-null string.
                        if (RepresentativeIsIp && (string.IsNullOrEmpty(RepresentativeIpSnils) || !CheckSnils.SnilsChecker(RepresentativeIpSnils.Replace("_", ""))) && _valueCheckInfo["RepresentativeIpSnils"].Visible)
                        {
                            result = "RepresentativeIpSnils";
                        }
                        break;
                    #endregion

                    #region Проверка полей представителя

                    // The representative KPP is checked only for a UL representative; an empty
                    // value is flagged even before the field is touched.
                    case "RepresentativeUlKpp":
                        if (RepresentativeIsUl)
                        {
                            if (string.IsNullOrEmpty(RepresentativeUlKpp))
                            {
                                result = "RepresentativeUlKpp";
                            }
                            else if (!Regex.IsMatch(RepresentativeUlKpp.Replace("_", "").Replace("_", ""), RegexMasks.MaskOfKpp) && _valueCheckInfo["RepresentativeUlKpp"].Visible)
                            {
                                result = "RepresentativeUlKpp";
                            }
                        }
                        break;

                    #endregion
                }

                // регистрируем правило
                if (_valueCheckInfo.ContainsKey(columnName))
                {
                    // The outcome is stored for CheckNeedIconError, so the warning icon is
                    // recomputed on every validated read.
                    _valueCheckInfo[columnName].SetGoodParametrs(result);
                    // проверяет есть ли ошибка в заполнении полей, требующих заполнения
                    RequiredFieldsVisbility = !CheckNeedIconError();
                }
                return result;
            }
        }

        /// <summary>
        /// Проверяет заполненность полей, требующих заполнения
        /// </summary>
        /// <returns>Корректны ли заполненные параметры</returns>
        private bool CheckNeedIconError()
        {
            // Returns false at the first entry that is both invalid and currently required.
            // Entries of type RequiredFidlsTypeEnum.Common always count; the others count only
            // when their group applies. For example, with a UL representative an invalid
            // RepresentativeIpSnils is ignored, because it is not in _repUlFileds.
            foreach (var valueInfo in _valueCheckInfo)
            {
                // разберанеи обязательных полей документа
                if (valueInfo.Value.TypeOf == (int)RequiredFidlsTypeEnum.Common)
                {
                    if (!valueInfo.Value.GoodParametrs)
                    {
                        return false;
                    }
                }
                else if (!valueInfo.Value.GoodParametrs)
                {
                    // RepresentativeRegNumber and RepresentativeInn appear in both representative
                    // lists, so they count for IP and for UL.
                    if (RepresentativeIsIp && _repIpFileds.Contains(valueInfo.Key))
                    {
                        return false;
                    }

                    if (RepresentativeIsUl && _repUlFileds.Contains(valueInfo.Key))
                    {
                        return false;
                    }
                    if (_policyholderIsIp && _polisyHolderIpFields.Contains(valueInfo.Key))
                    {
                        return false;
                    }

                    if (!_policyholderIsIp && _polisyholderUlFields.Contains(valueInfo.Key))
                    {
                        return false;
                    }
                    // Physical-person fields count only while their block is required: the flag is
                    // set or the representative is FL.
                    if ((_needInfoAboutPhit || RepresentativeIsFl) && _policyHolderPhithFields.Contains(valueInfo.Key))
                    {
                        return false;
                    }
                }
            }

            // No required field is invalid, so the warning icon is hidden.
            return true;
        }


        /// <summary>
        /// Set to the negation of CheckNeedIconError, so it is true while at least one required
        /// field is invalid; the warning icon shows then.
        /// </summary>
        public bool RequiredFieldsVisbility
        {
            get
            {
                return _requiredFieldsVisbility;
            }
            set
            {
                _requiredFieldsVisbility = value;
                RaisePropertyChanged(() => RequiredFieldsVisbility);
            }
        }


        /// <summary>
        /// A get-only auto-property that is never assigned in this class, so it reads null;
        /// per-field errors come from the indexer.
        /// </summary>
        public string Error { get; }

        #endregion
    }
}
