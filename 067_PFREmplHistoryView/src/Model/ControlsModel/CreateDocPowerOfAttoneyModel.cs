/*
 * Holds the power-of-attorney fields of a form and validates them for WPF binding through
 * IDataErrorInfo. Each validated property has a ValueInfo entry keyed by its name. The setters
 * call SetVisible on that entry, and the indexer reports a field only when its value is missing
 * and the entry is Visible. CheckDataForCorrect calls SetVisibleAll first so every field is
 * checked at once, then queries the indexer for each of the five names. After each indexer query,
 * RequiredFieldsVisbility is recomputed from all entries by CheckForVisibleThatError.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Converters;
using System.Xml.Serialization;
using DocumentXmlDesc.PfrDocInfo.Upup;
using PFR_EmplHistoryView.Service;

namespace PFR_EmplHistoryView.Model.ControlsModel
{
    public class CreateDocPowerOfAttoneyModel : INotifyPropertyChanged,IDataErrorInfo
    {
        private string _nameOfDocAuthority;
        private DateTime? _dateStartDocAuthority;
        private DateTime? _dateEndDocAuthority;
        private string _numberOfAuthority;
        private bool _requiredFieldsVisbility;
        /// <summary>
        /// Keyed by property name. Only the five names added in the constructors are valid, because
        /// the indexer looks the requested name up here.
        /// </summary>
        private readonly Dictionary<string, ValueInfo> _valueSettings;
        /// <summary>
        /// The value -1 means no type has been chosen; the indexer reports the field as missing
        /// while it holds -1.
        /// </summary>
        private int _typeOfAuthorizedRepresentative = -1;
        private bool? _useDataBase;

        /// <summary>
        /// Starts with every field empty and the representative type at -1, so each field fails
        /// validation once its entry becomes visible.
        /// </summary>
        public CreateDocPowerOfAttoneyModel()
        {
            _valueSettings = new Dictionary<string, ValueInfo>()
            {
                {nameof(NameOfDocAuthority), new ValueInfo()},
                {nameof(NumberOfDocAuthority), new ValueInfo()},
                {nameof(DateStartDocAuthority), new ValueInfo()},
                {nameof(DateEndDocAuthority), new ValueInfo()},
                {nameof(TypeOfAuthorizedRepresentative), new ValueInfo()}
            };

        }

        /// <summary>
        /// Fills the fields from an existing document without raising PropertyChanged or calling
        /// SetVisible. DateTime.Parse throws when either date string is null or not a recognisable
        /// date, so the document must carry both dates. The representative type is not taken from
        /// the document and stays -1.
        /// </summary>
        public CreateDocPowerOfAttoneyModel(ConfirmationAuthorityDocument doc)
        {
            _dateStartDocAuthority = DateTime.Parse(doc.ActionStartDate);
            _dateEndDocAuthority = DateTime.Parse(doc.ExpirationDate);
            _nameOfDocAuthority = doc.Name;
            _numberOfAuthority = doc.Number;
            _valueSettings = new Dictionary<string, ValueInfo>()
            {
                {nameof(NameOfDocAuthority), new ValueInfo()},
                {nameof(NumberOfDocAuthority), new ValueInfo()},
                {nameof(DateStartDocAuthority), new ValueInfo()},
                {nameof(DateEndDocAuthority), new ValueInfo()},
                {nameof(TypeOfAuthorizedRepresentative), new ValueInfo()}
            };


        }

        public bool RequiredFieldsVisbility
        {
            get { return _requiredFieldsVisbility; }
            set
            {
                _requiredFieldsVisbility = value; OnPropertyChanged(nameof(RequiredFieldsVisbility));
            }
        }


        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string NameOfDocAuthority
        {
            get { return _nameOfDocAuthority; }
            set
            {
                 // SetVisible runs on every assignment, even of an empty value, before the value
                 // is stored.
                 _valueSettings[nameof(NameOfDocAuthority)].SetVisible();
                _nameOfDocAuthority = value;
                OnPropertyChanged(nameof(NameOfDocAuthority));
            }
        }
        public string NumberOfDocAuthority
        {
            get { return _numberOfAuthority; }
            set
            {
                 _valueSettings[nameof(NumberOfDocAuthority)].SetVisible();
                _numberOfAuthority = value;
                OnPropertyChanged(nameof(NumberOfDocAuthority));
            }
        }
        public DateTime? DateStartDocAuthority
        {
            get { return _dateStartDocAuthority; }
            set
            {
                 _valueSettings[nameof(DateStartDocAuthority)].SetVisible();
                // A null date is ignored: the previous date is kept and no PropertyChanged is
                // raised, although SetVisible has already run. Clearing the date through binding
                // therefore leaves the old value in place.
                if (value != null)
                {
                    _dateStartDocAuthority = value;
                    OnPropertyChanged(nameof(DateStartDocAuthority));
                }
            }
        }
        public DateTime? DateEndDocAuthority
        {
            get { return _dateEndDocAuthority; }
            set
            {
                 _valueSettings[nameof(DateEndDocAuthority)].SetVisible();
                if (value != null)
                {
                    _dateEndDocAuthority = value;
                    OnPropertyChanged(nameof(DateEndDocAuthority));
                }
            }
        }

        public int TypeOfAuthorizedRepresentative
        {
            get { return _typeOfAuthorizedRepresentative; }
            set
            {
                _valueSettings[nameof(TypeOfAuthorizedRepresentative)].SetVisible();
                _typeOfAuthorizedRepresentative = value; OnPropertyChanged(nameof(TypeOfAuthorizedRepresentative)); }
        }

        public bool? UseDataBase
        {
            // An unset value reads as false, so bindings never receive null even though the
            // property type allows it.
            get { return _useDataBase ?? false; }
            set { _useDataBase = value; OnPropertyChanged(nameof(UseDataBase));}
        }

        /// <summary>
        /// Raising PropertyChanged for each key makes bound controls re-read the indexer, so error
        /// marks appear for every field, not only for those already edited.
        /// </summary>
        private void SetVisibleAll()
        {
            foreach (var keyValuePair in _valueSettings)
            {
                keyValuePair.Value.SetVisible();
                OnPropertyChanged(keyValuePair.Key);
            }
        }

        /// <summary>
        /// Every check runs without stopping at the first failure, so each field's entry and error
        /// state is refreshed. Returns true only when all five indexer queries return null or
        /// empty.
        /// </summary>
        public bool CheckDataForCorrect()
        {
            var isCorrect = true;
            SetVisibleAll();
            if (!string.IsNullOrEmpty(this[nameof(NameOfDocAuthority)])) isCorrect = false;
            if (!string.IsNullOrEmpty(this[nameof(NumberOfDocAuthority)])) isCorrect = false;
            if (!string.IsNullOrEmpty(this[nameof(DateStartDocAuthority)])) isCorrect = false;
            if (!string.IsNullOrEmpty(this[nameof(DateEndDocAuthority)])) isCorrect = false;
            if (!string.IsNullOrEmpty(this[nameof(TypeOfAuthorizedRepresentative)])) isCorrect = false;
            return isCorrect;
        }
      


        /// <summary>
        /// Returns the property name itself as the error text, or null when the field passes. For
        /// example, with NameOfDocAuthority empty and its entry Visible, this["NameOfDocAuthority"]
        /// returns "NameOfDocAuthority". Any name other than the five keys reaches the dictionary
        /// lookup below and throws KeyNotFoundException.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                switch (columnName)
                {
                    case nameof(NameOfDocAuthority):
                        if (string.IsNullOrEmpty(_nameOfDocAuthority) && _valueSettings[nameof(NameOfDocAuthority)].Visible)
                        {
                            // This assignment is overwritten at the end of the getter by the value
                            // computed from all entries.
                            RequiredFieldsVisbility = true;
                            result = nameof(NameOfDocAuthority);
                        }
                        break;

                    case nameof(NumberOfDocAuthority):
                        if (string.IsNullOrEmpty(_numberOfAuthority) && _valueSettings[nameof(NumberOfDocAuthority)].Visible)
                        {
                            RequiredFieldsVisbility = true;
                            result = nameof(NumberOfDocAuthority);
                        }
                        break;

                    case nameof(DateStartDocAuthority):
                        // A date equal to default(DateTime), the minimum DateTime value, counts as
                        // missing just as null does.
                        if ((_dateStartDocAuthority == null ||
                             _dateStartDocAuthority.Value == default(DateTime)) &&
                            _valueSettings[nameof(DateStartDocAuthority)].Visible)
                        {
                            RequiredFieldsVisbility = true;
                            result = nameof(DateStartDocAuthority);
                        }
                        break;

                    case nameof(DateEndDocAuthority):
                        if ((_dateEndDocAuthority == null ||
                             _dateEndDocAuthority.Value == default(DateTime)) &&
                            _valueSettings[nameof(DateEndDocAuthority)].Visible)
                        {
                            RequiredFieldsVisbility = true;
                            result = nameof(DateEndDocAuthority);
                        }
                        break;

                    case nameof(TypeOfAuthorizedRepresentative):
                        // Reads through the property getter. Only -1 counts as missing; any other
                        // number passes.
                        if (TypeOfAuthorizedRepresentative == -1 && _valueSettings[nameof(TypeOfAuthorizedRepresentative)].Visible)
                        {
                            RequiredFieldsVisbility = true;
                            result = nameof(TypeOfAuthorizedRepresentative);
                        }

                        break;

                }
                // Stores this query's result in the field's entry. CheckForVisibleThatError then
                // sees the latest outcome for this field and the last stored outcome for the
                // others.
                _valueSettings[columnName].SetGoodParametrs(result);
                // Recomputed from all entries, not just this one, so the flag stays set while any
                // other visible field still fails.
                RequiredFieldsVisbility = !CheckForVisibleThatError();
                return result;
            }
        }

        /// <summary>
        /// Returns false as soon as any Visible entry has GoodParametrs false, and true otherwise,
        /// including when no entry is Visible.
        /// </summary>
        private bool CheckForVisibleThatError()
        {
            foreach (var keyValuePair in _valueSettings)
            {
                if (!keyValuePair.Value.GoodParametrs&&keyValuePair.Value.Visible) return false;

            }
            return true;

        }

        /// <summary>
        /// There is no object-level error; validation is reported per property only.
        /// </summary>
        public string Error => "";
    }
}
