/*
 * Holds two colour strings, one per tab, that a view can bind to; each setter raises
 * PropertyChanged. The constructor calls DefaltAllColor, so both start as white "#FFFFFF".
 */
using System.ComponentModel;

namespace PFR_EmplHistoryView.Model.ControlsModel
{
	public class TopMenuUcModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Устанавливает какая вкладка выбрана
		/// </summary>
		private string _openFirst;

		/// <summary>
		/// Устанавливает какая вкладка выбрана
		/// </summary>
		private string _openSecond;
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public TopMenuUcModel()
		{
			DefaltAllColor();
		}

		/// <summary>
		/// Resets both tabs to white, raising one change notification per property.
		/// </summary>
		public void DefaltAllColor()
		{
			OpenFirst = "#FFFFFF";
			OpenSecond = "#FFFFFF";
		}

		public string OpenFirst
		{
			get => _openFirst;
			set
			{
				_openFirst = value;
				OnPropertyChanged(nameof(OpenFirst));
			}
		}
		public string OpenSecond
		{
			get => _openSecond;
			set
			{
				_openSecond = value;
				OnPropertyChanged(nameof(OpenSecond));
			}
		}

	}
}
