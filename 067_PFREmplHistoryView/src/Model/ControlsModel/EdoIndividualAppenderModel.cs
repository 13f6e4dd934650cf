/*
 * Backs a form with change notification and IDataErrorInfo validation, pre-filling the
 * registration number, Inn and names from SenderOrganizationParametrs when built. Each required
 * field has a ValueInfo entry keyed by its property name. Setters mark the entry visible, and a
 * field whose entry is hidden reports no error. The indexer returns the field name on failure and
 * null or an empty string otherwise; it stores the outcome in the entry and updates
 * RequiredFieldsVisbility. CheckParametr marks every entry visible, then validates all fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using PFR_EmplHistoryView.Model.DataDesc;
using PFR_EmplHistoryView.Service;

namespace PFR_EmplHistoryView.Model.ControlsModel
{
	/// <summary>
	/// Модель для окна добавления СЗВ-М от ИП
	/// </summary>
	public class EdoIndividualAppenderModel : INotifyPropertyChanged, IDataErrorInfo
	{
		private string _regNomerPfr;
		private string _snils;
		private string _inn;
		private string _phone;
		private string _email;
		private string _firstName;
		private string _lastName;
		private string _thirdName;
		/// <summary>
		/// Выводит информацию об ошибках в параметрах формы
		/// </summary>
		private bool _requiredFieldsVisbility;

		#region Переменные для иконок

		/// <summary>
		/// Словарь для хранения информации какое поле проверять на ошибки
		/// </summary>
		private Dictionary<string, ValueInfo> _visibleIconSettings;

		#endregion

		#region Property changed
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		public EdoIndividualAppenderModel()
		{
			// The dictionary must exist before the property assignments below, because each setter
			// indexes it.
			_visibleIconSettings = new Dictionary<string, ValueInfo>
				{
					{ "RegNomerPfr", new ValueInfo() },
					{ "Snils", new ValueInfo() },
					{ "Inn", new ValueInfo() },
					{ "Name", new ValueInfo() },
					{ "LastName", new ValueInfo() }
				};

			// Assigning through the setters marks these entries visible at once, so a missing
			// pre-filled value shows its error as soon as the form binds.
			RegNomerPfr = SenderOrganizationParametrs.Rns;
			Inn = SenderOrganizationParametrs.Inn;

			// Names are pre-filled only when FinInfo is present; otherwise Name and LastName stay
			// hidden until the user sets them.
			if (SenderOrganizationParametrs.FinInfo != null)
			{
				LastName = SenderOrganizationParametrs.FinInfo.LastName;
				Name = SenderOrganizationParametrs.FinInfo.FirstName;
				ThirdName = SenderOrganizationParametrs.FinInfo.Patronymic;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public bool RequiredFieldsVisbility
		{
			get => _requiredFieldsVisbility;
			set
			{
				_requiredFieldsVisbility = value;
				OnPropertyChanged(nameof(RequiredFieldsVisbility));
			}
		}
		#region Поля отображения
		/// <summary>
		/// Регистрационный номер страхователя в ПФР.
		/// </summary>
		public string RegNomerPfr
		{
			get => _regNomerPfr;
			set
			{
				_regNomerPfr = value;
				_visibleIconSettings["RegNomerPfr"].SetVisible();
				OnPropertyChanged(nameof(RegNomerPfr));
			}
		}

		/// <summary>
		/// Страховой номер индивидуального лицевого счета гражданина Российской Федерации, на которого представляется Отчет.
		/// </summary>
		public string Snils
		{
			get => _snils;
			set
			{
				_snils = value;
				_visibleIconSettings["Snils"].SetVisible();
				OnPropertyChanged(nameof(Snils));
			}
		}

		/// <summary>
		/// ИНН страхователя.
		/// </summary>
		public string Inn
		{
			get => _inn;
			set
			{
				_inn = value;
				_visibleIconSettings["Inn"].SetVisible();
				OnPropertyChanged(nameof(Inn));
			}
		}

		/// <summary>
		/// Контактный телефон руководителя страхователя.
		/// </summary>
		public string Phone
		{
			get => _phone;
			set
			{
				// Empty input is stored as null, so the Phone check treats it as absent.
				_phone = string.IsNullOrEmpty(value) ? null : value;
				OnPropertyChanged(nameof(Phone));
			}
		}

		/// <summary>
		/// Адрес электронной почты руководителя страхователя.
		/// </summary>
		public string Email
		{
			get => _email;

			set
			{
				_email = string.IsNullOrEmpty(value) ? null : value;
				OnPropertyChanged(nameof(Email));
			}

		}

		/// <summary>
		/// Имя руководителя страхователя.
		/// </summary>
		public string Name
		{
			get => _firstName;
			set
			{
				_firstName = value;
				_visibleIconSettings["Name"].SetVisible();
				OnPropertyChanged(nameof(Name));
			}
		}

		/// <summary>
		/// Фамилия руководителя страхователя.
		/// </summary>
		public string LastName
		{
			get => _lastName;
			set
			{
				_lastName = value;
				_visibleIconSettings["LastName"].SetVisible();
				OnPropertyChanged(nameof(LastName));
			}
		}

		/// <summary>
		/// Отчество руководителя страхователя.
		/// </summary>
		public string ThirdName
		{
			get => _thirdName;
			set
			{
				_thirdName = value;
				OnPropertyChanged(nameof(ThirdName));
			}
		}
		#endregion
		/// <summary>
		/// Проверка обязательных полей
		/// </summary>
		public bool CheckParametr()
		{
			// This must run first so that untouched fields, whose hidden entries would otherwise
			// pass, are validated. All seven fields are then evaluated without stopping early, so
			// each entry gets its result.
			SetDefault();
			bool result = true;
			if (!string.IsNullOrEmpty(this["RegNomerPfr"]))
			{
				result = false;
			}

			if (!string.IsNullOrEmpty(this["Inn"]))
			{
				result = false;
			}

			if (!string.IsNullOrEmpty(this["Email"]))
			{
				result = false;
			}
			if (!string.IsNullOrEmpty(this["Phone"]))
			{
				result = false;
			}

			if (!string.IsNullOrEmpty(this["Name"]))
			{
				result = false;
			}
			if (!string.IsNullOrEmpty(this["LastName"]))
			{
				result = false;
			}
			if (!string.IsNullOrEmpty(this["Snils"]))
			{
				result = false;
			}

			return result;
		}
		/// <summary>
		/// Устанавливает всем полям отображение иконки ошибки
		/// </summary>
		private void SetDefault()
		{
			// Marks and announces every entry, even ones already visible, so bound controls query
			// the indexer again.
			foreach (var element in _visibleIconSettings)
			{
				element.Value.SetVisible();
				OnPropertyChanged(element.Key);
			}
		}
		#region Валидация

		/// <summary>
		/// Метод валидации
		/// </summary>
		public string this[string columnName] => VerifyDataRegestration(columnName);

		/// <summary>
		/// Проверка данных в форме
		/// </summary>
		private string VerifyDataRegestration(string columnName)
		{
			// Starts as null, so a passing required field or an unknown column name returns null;
			// callers test with IsNullOrEmpty.
			string result = null;
			switch (columnName)
			{
				case "RegNomerPfr":
					if (
						(_regNomerPfr != null && Regex.IsMatch(_regNomerPfr, RegexMasks.MaskOfRegNumber))
						|| !_visibleIconSettings["RegNomerPfr"].Visible)
						break;
					result = "RegNomerPfr";
					break;
				case "Inn":
					if (
						(_inn != null && Regex.IsMatch(_inn, RegexMasks.MaskOfIpInn))
						|| !_visibleIconSettings["Inn"].Visible)
						break;
					result = "Inn";
					break;
				case "Email":
					if (string.IsNullOrEmpty(_email))
					{
						result = "";
						break;
					}

					if (
						Regex.IsMatch(_email, RegexMasks.MailMasks, RegexOptions.IgnoreCase)
					   )
						break;
					// An invalid email turns the form flag on, and the shared update below leaves
					// it on either way.
					RequiredFieldsVisbility = true;
					result = "Email";
					break;
				case "Phone":
					// The blank phone template counts as no phone and passes.
					if (string.IsNullOrEmpty(_phone) || _phone.Equals("8 (___) ___-__-__"))
					{
						result = "";
						break;
					}

					if (
						Regex.IsMatch(_phone, RegexMasks.TelephoneMask)
					   )
						break;
					result = "Phone";
					break;
				case "Name":
					if (
						!string.IsNullOrEmpty(_firstName)
						|| !_visibleIconSettings["Name"].Visible)
						break;
					result = "Name";
					break;
				case "LastName":

					if (
						!string.IsNullOrEmpty(_lastName)
						|| !_visibleIconSettings["LastName"].Visible)
						break;
					result = "LastName";
					break;
				case "Snils":
					// Snils is judged by CheckSnils.SnilsChecker rather than a pattern, and only
					// once its entry is visible.
					if (!CheckSnils.SnilsChecker(_snils)
						&& _visibleIconSettings["Snils"].Visible)
					{
						result = "Snils";
					}
					break;
			}


			// Email and Phone have no entry; they set the flag only while every required entry
			// reports good, otherwise the flag is not changed here.
			if (columnName.Equals("Email") || columnName.Equals("Phone"))
			{
				if (!CheckGoodInfo())
					RequiredFieldsVisbility = !string.IsNullOrEmpty(result);
			}
			else if (_visibleIconSettings.ContainsKey(columnName))
			{
				// Records the outcome in the entry, then sets the flag when any entry is not good.
				_visibleIconSettings[columnName].SetGoodParametrs(result);
				RequiredFieldsVisbility = CheckGoodInfo();
			}
			return result;
		}
		/// <summary>
		/// Проверяет необходимость установки иконки ошибки в форме
		/// </summary>
		private bool CheckGoodInfo()
		{
			// Only GoodParametrs is read, not Visible, so a failing entry counts against the form
			// whatever its visibility.
			foreach (var element in _visibleIconSettings)
			{
				if (!element.Value.GoodParametrs)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Always empty; per-field messages come from the indexer.
		/// </summary>
		public string Error => "";

		#endregion
	}
}
