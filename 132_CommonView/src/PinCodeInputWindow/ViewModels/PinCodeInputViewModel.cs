/*
 * Drives a PIN entry dialog for a token. The constructor reads the request parameters once and
 * sets every text, colour, visibility and command for the current attempt state, and the view
 * reads those properties. Most properties raise no change notification, so the constructor's
 * values are what the view shows unless the PinCodeText setter or the show/hide toggle notifies.
 * The owning window must call InitCloseAction before confirming, because ConfirmPinCodeMethod
 * stores the typed PIN in RequestResult and then invokes CloseAction.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Config.Interfaces;
using IxdeTro.Interface.Base;

namespace Common.View.PinCodeInputWindow.ViewModels
{
    public class PinCodeInputViewModel : INotifyPropertyChanged
    {
        #region Свойства
        
        public string MainPinCodeInfo { get; set; }
        public string MainPinCodeInfoColor { get; set; }
        public string PinCodeSubInfo { get; set; }
        public string PinCodeSubInfoColor { get; set; }
        public int AttemptsCount { get; set; }
        public string AttemptsCountColor { get; set; }
        public string PinCodeBoxBorderColor { get; set; }
        public string AttemptsCountFontWeight { get; set; }
        public Visibility PinCodeInputVisibility { get; set; }
        public Visibility TokenHelpVisibility { get; set; }
        public ICommand SetVisibilityPinCodeBox { get; set; }
        public ICommand OpenPinCodeHelp { get; set; }
        public ICommand OpenTokenHelp { get; set; }
        public ICommand ConfirmPinCode { get; set; }
        public Cursor PinCodeSubInfoCursor { get; set; }
        public Visibility PinCodeBoxVisibility { get; set; }
        public Visibility ConfirmButtonVisibility { get; set; }
        public uint MaxLengthPinCode { get; set; }
        public Visibility PlaceHolderVisibility { get; set; }
        public TokenType TokenType { get; set; }
        public string AttemptsText1 { get; set; } = "Осталось";
        public string AttemptsText2 { get; set; }
        public Visibility WarningVisibility { get; set; }
        /// <summary>
        /// Starts with the hidden icon. This pairs with PinCodeBoxVisibility's default of Visible
        /// (enum value 0) and with the plain text box being collapsed, which is the state
        /// SetVisibilityPinCodeBoxMethod toggles away from.
        /// </summary>
        public string PathToVisibleIcon { get; set; } = "pack:/Common.View;component/PinCodeInputWindow/Icons/Hidden.png";
        public Visibility PinCodeTextBoxVisibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// Closing through CloseCommand leaves this empty default result in place.
        /// ConfirmPinCodeMethod replaces it with one carrying the PIN.
        /// </summary>
        public RequestResult RequestResult { get; set; }
        
        public ICommand CloseCommand { get; set; }

        public Action CloseAction { get; set; }


        /// <summary>
        /// The getter is private, so only this class reads the value. Each set recolours the
        /// confirm button and toggles the placeholder. For example, typing "1" gives the success
        /// green with white text and hides the placeholder, and clearing back to empty restores the
        /// disabled pair and shows it again.
        /// </summary>
        public string PinCodeText
        {
            private get => _pinCodeText;
            set
            {
                _pinCodeText = value;
                if (!string.IsNullOrEmpty(_pinCodeText))
                {
                    ConfirmButtonColor = _successColor;
                    ConfirmButtonTextColor = _whiteColor;
                    PlaceHolderVisibility = Visibility.Hidden;
                }
                else
                {
                    ConfirmButtonColor = _disableColor;
                    ConfirmButtonTextColor = _disableTextColor;
                    PlaceHolderVisibility = Visibility.Visible;
                }

                // These three properties have plain auto-setters, so they must be announced here
                // or the button and placeholder would not repaint.
                OnPropertyChanged(nameof(ConfirmButtonColor));
                OnPropertyChanged(nameof(ConfirmButtonTextColor));
                OnPropertyChanged(nameof(PlaceHolderVisibility));
            }
        }


        /// <summary>
        /// Both initial colours are the disabled pair, which matches an empty PIN before anything
        /// is typed.
        /// </summary>
        public string ConfirmButtonColor { get; set; } = _disableColor;

        public string ConfirmButtonTextColor { get; set; } = _disableTextColor;    
        
        private const string _successColor = "#69B318";
        private const string _failtureColor = "#F74C4C";
        private const string _infoColor = "#2E3A59";
        private const string _attemptInfoColor = "#98A2B3"; 
        private const string _pathToVisibleIcon = "pack:/Common.View;component/PinCodeInputWindow/Icons/Visible.png";
        private const string _pathToHiddenIcon = "pack:/Common.View;component/PinCodeInputWindow/Icons/Hidden.png"; 
        private const string _linkColor = "#0077CC";
        private const string _whiteColor = "white";
        private const string _disableColor = "#DDE3ED";
        private const string _disableTextColor = "#8B94AA";
        private const string _pathToHelp = "Spravka_PK_Sprinter.chm";
      
        private readonly IWebAppConfig _webAppConfig;
        
        private string _pinCodeText;

        #endregion


        #region Инициализация ВьюМодели
        
        public PinCodeInputViewModel(RequestParams requestParams, IWebAppConfig webAppConfig)
        {
            _webAppConfig = webAppConfig;
            // Both commands share the same predicate, so the show/hide toggle and confirm stay
            // disabled until some PIN text exists. WPF rechecks the predicate on CommandManager
            // requery.
            SetVisibilityPinCodeBox = new RelayCommand(SetVisibilityPinCodeBoxMethod, CheckPinCodeTextLength);
            ConfirmPinCode = new RelayCommand(ConfirmPinCodeMethod, CheckPinCodeTextLength);
            
            TokenType = requestParams.Type;
            RequestResult = new RequestResult();
      
            // The order of these steps does not change the results, since each one reads only
            // requestParams and writes its own set of properties.
            AttemptsCountInit(requestParams);
            MainInfoInit(requestParams);
            SubInfoInit(requestParams);
            PinCodeInputInit(requestParams);
            TokenHelpInit(requestParams);
            ConfirmButtonInit(requestParams);
        }
        
        /// <summary>
        /// CloseCommand exists only after this call, and it closes the window without touching
        /// RequestResult.
        /// </summary>
        internal void InitCloseAction(Action closeWindow)
        {
            CloseAction = closeWindow;
            CloseCommand = new RelayCommand(CloseAction.Invoke);
        }
   
        
        private void ConfirmButtonInit(RequestParams requestParams)
        {
            ConfirmButtonVisibility = Visibility.Visible;
            
            //Если попытки закончились, то спрячем кнопку подтверждения
            if (requestParams.InputTryLeft == 0)
            {
                ConfirmButtonVisibility = Visibility.Hidden;
            }
        }
        
        private void TokenHelpInit(RequestParams requestParams)
        {
            TokenHelpVisibility = Visibility.Collapsed;

            if (requestParams.InputTryLeft == 0)
            {
                // The command is created only when attempts are exhausted. Otherwise OpenTokenHelp
                // stays null while its link is collapsed.
                OpenTokenHelp = new RelayCommand(OpenTokenHelpMethod);
                TokenHelpVisibility = Visibility.Visible;
            }
        }
        
        private void PinCodeInputInit(RequestParams requestParams)
        {
            PinCodeInputVisibility = Visibility.Visible;
            
            MaxLengthPinCode = requestParams.MaxPinLen;
            
            //Границы штырькозащищалки
            if (!requestParams.WrongLastInput && requestParams.InputTryLeft != 1)
            {
                PinCodeBoxBorderColor = _successColor;    
            }
            else
            {
                PinCodeBoxBorderColor = _failtureColor;    
            }
            
            //Если попытки закончились, то спрячем ввод ПИН-кода
            if (requestParams.InputTryLeft == 0)
            {
                PinCodeInputVisibility = Visibility.Collapsed;
            }
        }

        private void SubInfoInit(RequestParams requestParams)
        {
            PinCodeSubInfoCursor = Cursors.Arrow; 
            PinCodeSubInfoColor = _infoColor;
            WarningVisibility = Visibility.Collapsed;
           
            //Подзаголовок
            if (!requestParams.WrongLastInput && requestParams.InputTryLeft != 1)
            {
                PinCodeSubInfo = "Нужен для выполнения криптоопераций";
            }
            else if (requestParams.InputTryLeft > 0)
            {
                OpenPinCodeHelp = new RelayCommand(OpenPinCodeHelpMethod);
                PinCodeSubInfo = "Справка по PIN-кодам от токена";
                PinCodeSubInfoColor = _linkColor;
                PinCodeSubInfoCursor = Cursors.Hand;
                
                if (requestParams.InputTryLeft== 1)
                {
                    WarningVisibility = Visibility.Visible;
                }
            }
            
            // This check runs after the branches, so the exhausted message wins either way. The
            // colour stays neutral because the link branch needs at least one try.
            if (requestParams.InputTryLeft == 0)
            {
                PinCodeSubInfo = "Закончились попытки для ввода PIN-кода.\nРазблокируйте токен, чтобы выполнять криптооперации";
            }            
        }

        private void MainInfoInit(RequestParams requestParams)
        {
            //Заголовок окна
            //Цвета заголовка
            if (!requestParams.WrongLastInput && requestParams.InputTryLeft > 1)
            {
                MainPinCodeInfoColor = _infoColor;
                
                if (requestParams.Type == TokenType.Jacarta)
                {
                    MainPinCodeInfo = "Введите PIN-код от токена JaCarta";
                }
                else
                {
                    MainPinCodeInfo = "Введите PIN-код от Рутокена";
                }
            }
            else
            {
                MainPinCodeInfoColor = _failtureColor;

                // The checks run in sequence, so the try count wins. A wrong entry with 1 left
                // shows the may-block text, and with 0 left the blocked text. The wrong-PIN text
                // survives only with 2 or more tries left.
                if (requestParams.WrongLastInput)
                {
                    MainPinCodeInfo = "Неверный PIN-код";
                }

                if (requestParams.InputTryLeft == 1)
                {
                    MainPinCodeInfo = "Токен может заблокироваться";
                    
                }
                else if (requestParams.InputTryLeft == 0)
                {
                    MainPinCodeInfo = "Токен заблокирован";
                    
                }
            }
        }

        private void AttemptsCountInit(RequestParams requestParams)
        {
            AttemptsCount = requestParams.InputTryLeft;
            AttemptsCountFontWeight = "Normal";
            AttemptsCountColor = _whiteColor;
            AttemptsText2 = "попыток";

            //Определяем необходимость показывания кол-ва попыток и цвет попыток
            if (requestParams.WrongLastInput || requestParams.InputTryLeft != requestParams.MaxTryCount)
            {
                if (requestParams.InputTryLeft > 1)
                {
                    AttemptsCountColor = _attemptInfoColor;

                    if (requestParams.InputTryLeft is 3 or 2)
                    {
                        AttemptsText2 = "попытки";
                    }
                }
                else if (requestParams.InputTryLeft == 1)
                {
                    AttemptsText2 = "попытка";
                    AttemptsCountColor = _failtureColor;
                    AttemptsCountFontWeight = "Bold";
                }
                
            }
        }

        /// <summary>
        /// The parameter is ignored. Any non-empty PIN returns true, so a single character enables
        /// both commands.
        /// </summary>
        private bool CheckPinCodeTextLength(object test)
        {
            if (!string.IsNullOrEmpty(PinCodeText))
            {
                return true;
            }

            return false;
        }

        #endregion


        #region Методы обработки команд

        private void OpenPinCodeHelpMethod()
        {
            // The topic depends only on the token type. Any type other than Jacarta gets the
            // "_8_2" topic.
            if (TokenType == TokenType.Jacarta)
            {
                Common.View.ChmHelper.ChmHelper.Open(_webAppConfig, _pathToHelp,  "R_CryptoPro_8_1");
            }
            else
            {
                Common.View.ChmHelper.ChmHelper.Open(_webAppConfig, _pathToHelp, "R_CryptoPro_8_2");
            }
        }
        
        private void OpenTokenHelpMethod()
        {
            if (TokenType == TokenType.Jacarta)
            {
                Common.View.ChmHelper.ChmHelper.Open(_webAppConfig, _pathToHelp, "R_CryptoPro_8_3_1");
            }
            else
            {
                Common.View.ChmHelper.ChmHelper.Open(_webAppConfig, _pathToHelp, "R_CryptoPro_8_3_2");
            }
        }
        
        private void SetVisibilityPinCodeBoxMethod()
        {
            //При любой операции с видимостью границ штырькозащищального поля для ПИН-кода, обновляем текст этого поля
            OnPropertyChanged(nameof(PinCodeText));

            // Toggles between the masked box and the plain text box, with the icon path tracking
            // which one is shown. All three properties are announced because their setters do not
            // notify.
            if (PinCodeBoxVisibility == Visibility.Visible)
            {
                PinCodeBoxVisibility = Visibility.Collapsed;
                PinCodeTextBoxVisibility = Visibility.Visible;
                PathToVisibleIcon = _pathToVisibleIcon;
            }
            else
            {
                PinCodeBoxVisibility = Visibility.Visible;
                PinCodeTextBoxVisibility = Visibility.Collapsed;
                PathToVisibleIcon = _pathToHiddenIcon;
            }
            OnPropertyChanged(nameof(PinCodeBoxVisibility));
            OnPropertyChanged(nameof(PinCodeTextBoxVisibility));
            OnPropertyChanged(nameof(PathToVisibleIcon));
        }

        private void ConfirmPinCodeMethod()
        {
            // The typed PIN goes into a fresh result before closing, replacing the empty one made
            // in the constructor.
            RequestResult = new RequestResult(PinCodeText);
            CloseAction.Invoke();
        }

        #endregion
        

        #region События
        
        public event PropertyChangedEventHandler PropertyChanged;

        //Происходит при установке значений свойств ВьюМодели.
        private void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        #endregion
    }
}
