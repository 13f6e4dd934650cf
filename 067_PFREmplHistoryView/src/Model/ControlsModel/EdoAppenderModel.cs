/*
 * Backs an input form with change notification and IDataErrorInfo validation. Each required field
 * has a ValueInfo entry keyed by its property name. A setter marks that entry visible, and until
 * then the indexer reports no error, so untouched fields stay quiet. The indexer returns the field
 * name as the error text, or an empty string; it stores the outcome in the entry and recomputes
 * RequiredFieldsVisbility. CheckAllParametrs marks every entry visible, then runs the indexer over
 * all fields, including the optional Email and Phone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using PFR_EmplHistoryView.Service;

namespace PFR_EmplHistoryView.Model.ControlsModel
{
	public class EdoAppenderModel : INotifyPropertyChanged, IDataErrorInfo
	{
		#region Переменные для иконок

		/// <summary>
		/// Словарь для хранения информации какое поле проверять на ошибки
		/// </summary>
		private readonly Dictionary<string, ValueInfo> _visibleIconSettings;

		#endregion
		/// <summary>
		/// Флаг отображение иконки об ошибке справа области заполнения данных
		/// </summary>
		private bool _errorInParametrsVisibl;
		/// <summary>
		/// Выводит информацию об ошибках в параметрах формы
		/// </summary>
		public bool RequiredFieldsVisbility
		{
			get => _errorInParametrsVisibl;
			set
			{
				_errorInParametrsVisibl = value;
				OnPropertyChanged(nameof(RequiredFieldsVisbility));
			}
		}

		/// <summary>
		/// Keys must equal the property names, because setters, the indexer and
		/// SetElementThatNeedCheck all look entries up by them. Email, Phone and RespThirdName have
		/// no entry and are never required.
		/// </summary>
		public EdoAppenderModel()
		{
			_errorInParametrsVisibl = false;
			_visibleIconSettings = new Dictionary<string, ValueInfo>
			{
				{ "RegNumberPfr", new ValueInfo() },
				{ "FullCompanyName", new ValueInfo() },
				{ "ShortCompanyName", new ValueInfo() },
				{ "Inn", new ValueInfo() },
				{ "Kpp", new ValueInfo() },
				{ "RespFirstName", new ValueInfo() },
				{ "RespPostInfo", new ValueInfo() },
				{ "RespLastName", new ValueInfo() }
			};
		}
		#region Property changed
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Поля отображения
		private string _regNumberPfr;
		public string RegNumberPfr
		{
			get => _regNumberPfr;
			set
			{
				// The entry is marked before the value is stored, so the first assignment, even of
				// null, turns on error display for this field.
				_visibleIconSettings["RegNumberPfr"].SetVisible();
				_regNumberPfr = value;
				OnPropertyChanged(nameof(RegNumberPfr));
			}
		}

		private string _fullName;
		public string FullCompanyName
		{
			get => _fullName;
			set
			{
				_visibleIconSettings["FullCompanyName"].SetVisible();
				_fullName = value;
				OnPropertyChanged(nameof(FullCompanyName));
			}
		}

		private string _shortName;
		public string ShortCompanyName
		{
			get => _shortName;
			set
			{
				_visibleIconSettings["ShortCompanyName"].SetVisible();
				_shortName = value;
				OnPropertyChanged(nameof(ShortCompanyName));
			}
		}

		private string _inn;
		public string Inn
		{
			get => _inn;
			set
			{
				_visibleIconSettings["Inn"].SetVisible();
				_inn = value;
				OnPropertyChanged(nameof(Inn));
			}
		}

		private string _kpp;
		public string Kpp
		{
			get => _kpp;
			set
			{
				_visibleIconSettings["Kpp"].SetVisible();
				_kpp = value;
				OnPropertyChanged(nameof(Kpp));
			}
		}

		private string _email;
		public string Email
		{
			get => _email;
			set
			{
				// An empty string is stored as null, so the Email check treats both as an absent,
				// valid value.
				_email = string.IsNullOrEmpty(value) ? null : value;
				OnPropertyChanged(nameof(Email));
			}
		}

		private string _phone;
		public string Phone
		{
			get => _phone;
			set
			{
				_phone = string.IsNullOrEmpty(value) ? null : value;
				OnPropertyChanged(nameof(Phone));
			}
		}

		private string _respLastName;
		public string RespLastName
		{
			get => _respLastName;
			set
			{
				_visibleIconSettings["RespLastName"].SetVisible();
				_respLastName = value;
				OnPropertyChanged(nameof(RespLastName));
			}
		}

		private string _respFirstName;
		public string RespFirstName
		{
			get => _respFirstName;
			set
			{
				_visibleIconSettings["RespFirstName"].SetVisible();
				_respFirstName = value;
				OnPropertyChanged(nameof(RespFirstName));
			}
		}

		private string _respThirdName;
		public string RespThirdName
		{
			get => _respThirdName;
			set
			{
				_respThirdName = value;
				OnPropertyChanged(nameof(RespThirdName));
			}
		}

		private string _respPost;
		public string RespPostInfo
		{
			get => _respPost;
			set
			{
				_visibleIconSettings["RespPostInfo"].SetVisible();
				_respPost = value;
				OnPropertyChanged(nameof(RespPostInfo));
			}
		}
		#endregion
		#region Работа с ошибками
		/// <summary>
		/// Выделяет все поля на ошибки
		/// </summary>
		private void SetElementThatNeedCheck()
		{
			// Only entries not yet visible are marked and announced. Raising PropertyChanged with
			// the key, which is the property name, makes bindings that validate through
			// IDataErrorInfo query the indexer again.
			foreach (var element in _visibleIconSettings)
			{
				if (!element.Value.Visible)
				{
					element.Value.SetVisible();
					OnPropertyChanged(element.Key);
				}
			}
		}
		/// <summary>
		/// Проверяет что ошибки не осталось
		/// </summary>
		private bool CheckAllParametr()
		{
			// Every field is evaluated without stopping at the first error, so each call records
			// its own outcome and all bad fields can be marked at once.
			bool result = true;
			if (!string.IsNullOrEmpty(this["RespLastName"]))
			{
				result = false;
			}
			if (!string.IsNullOrEmpty(this["RespFirstName"]))
			{
				result = false;
			}
			if (!string.IsNullOrEmpty(this["RespPostInfo"]))
			{
				result = false;
			}
			if (!string.IsNullOrEmpty(this["RegNumberPfr"]))
			{
				result = false;
			}
			if (!string.IsNullOrEmpty(this["Inn"]))
			{
				result = false;
			}
			if (!string.IsNullOrEmpty(this["Kpp"]))
			{
				result = false;
			}
			if (!string.IsNullOrEmpty(this["ShortCompanyName"]))
			{
				result = false;
			}
			if (!string.IsNullOrEmpty(this["FullCompanyName"]))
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

			return result;
		}

		public bool CheckAllParametrs()
		{
			// This must run first: an entry that is not visible passes validation unconditionally,
			// so a never-touched empty field would otherwise count as valid.
			SetElementThatNeedCheck();

			var result = CheckAllParametr();

			// Replaces whatever the individual indexer calls left in the flag with the overall
			// outcome, Email and Phone included.
			RequiredFieldsVisbility = !result;
			return result;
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
			// An empty string means valid; on failure the field's own name becomes the error text.
			string result = "";
			switch (columnName)
			{
				case "RegNumberPfr":
					// Example: before RegNumberPfr is ever set, its entry is not visible, so a
					// null value breaks here with no error. After any assignment, a value not
					// matching MaskOfRegNumber yields "RegNumberPfr".
					if ((_regNumberPfr != null && Regex.IsMatch(_regNumberPfr, RegexMasks.MaskOfRegNumber)) ||
						!_visibleIconSettings["RegNumberPfr"].Visible)
						break;
					result = "RegNumberPfr";
					break;
				case "Inn":
					if ((_inn != null && Regex.IsMatch(_inn, RegexMasks.MaskOfYrInn)) ||
						!_visibleIconSettings["Inn"].Visible)
						break;
					result = "Inn";
					break;
				case "Kpp":
					if ((_kpp != null && Regex.IsMatch(_kpp, RegexMasks.MaskOfKpp)) ||
						!_visibleIconSettings["Kpp"].Visible)
						break;
					result = "Kpp";
					break;
				case "ShortCompanyName":
					// A non-empty short name passes at up to 249 characters; 250 or more is an
					// error once the entry is visible.
					if ((!string.IsNullOrEmpty(_shortName) && _shortName.Length < 250) ||
						!_visibleIconSettings["ShortCompanyName"].Visible)
						break;
					result = "ShortCompanyName";
					break;
				case "FullCompanyName":
					if (!string.IsNullOrEmpty(_fullName) ||
						!_visibleIconSettings["FullCompanyName"].Visible)
						break;
					result = "FullCompanyName";
					break;
				case "Email":
					if (string.IsNullOrEmpty(_email))
					{
						result = "";
						break;
					}

					if (Regex.IsMatch(_email, RegexMasks.MailMasks,
						RegexOptions.IgnoreCase))
						break;
					result = "Email";
					break;
				case "Phone":
					// The unfilled phone template, with underscores in every digit slot, is
					// treated like an empty value and passes.
					if (string.IsNullOrEmpty(_phone) || _phone.Equals("8 (___) ___-__-__"))
					{
						result = "";
						break;
					}

					if (Regex.IsMatch(_phone, RegexMasks.TelephoneMask))
						break;
					result = "Phone";
					break;
				case "RespLastName":
					if (!string.IsNullOrEmpty(_respLastName) ||
						!_visibleIconSettings["RespLastName"].Visible)
						break;
					result = "RespLastName";
					break;
				case "RespFirstName":
					if (!string.IsNullOrEmpty(_respFirstName) ||
						!_visibleIconSettings["RespFirstName"].Visible)
						break;
					result = "RespFirstName";
					break;

				case "RespPostInfo":
					if (string.IsNullOrEmpty(_respPost) &&
						_visibleIconSettings["RespPostInfo"].Visible)
						result = "RespPostInfo";
					break;
			}
			// Email and Phone are not in the dictionary, so they drive the flag only when no
			// visible required field is failing; otherwise the flag is not changed here.
			if (columnName == "Phone" || columnName == "Email")
			{
				if (!CheckNeedIconError())
					RequiredFieldsVisbility = !string.IsNullOrEmpty(result);
			}
			else if (_visibleIconSettings.ContainsKey(columnName))
			{
				// Stores this outcome in the entry, then sets the flag from whether any visible
				// entry is still failing, so fixing one field does not hide errors in the others.
				_visibleIconSettings[columnName].SetGoodParametrs(result);
				RequiredFieldsVisbility = CheckNeedIconError();
			}
			return result;
		}
		/// <summary>
		/// Проверяет необходимость установки иконки ошибки в форме
		/// </summary>
		private bool CheckNeedIconError()
		{
			if (_visibleIconSettings.Any(_visibleSetting => !_visibleSetting.Value.GoodParametrs &&
															_visibleSetting.Value.Visible))
				return true;
			return false;
		}
		/// <summary>
		/// The object-level error is always empty; all messages come from the indexer.
		/// </summary>
		public string Error => "";

		#endregion
		#endregion
	}
}
