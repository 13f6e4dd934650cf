/*
 * Text-box mask behavior that switches between a 12-character and a 10-character pattern, each
 * allowing digits or underscore placeholders, plus a matching all-underscore start value. The IsIp
 * dependency property feeds the IsIp setter, which swaps both settings and raises change
 * notifications.
 */
using System.ComponentModel;
using System.Windows;

namespace PFR_EmplHistoryView.Behaviors
{
	internal class InnBehavior : TextBoxMaskBehavior, INotifyPropertyChanged
	{
		private bool _isIp;

		private string MaskIp { get; } = "^([0-9_]{12})$";
		private string MaskUl { get; } = "^([0-9_]{10})$";

		private string StartValueIp { get; } = "____________";
		private string StartValueUl { get; } = "__________";

		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

		/// <summary>
		/// Starts in the 12-character state, matching the dependency property default of true.
		/// </summary>
		public InnBehavior()
		{
			Mask = MaskIp;
			StartValue = StartValueIp;
		}

		public bool IsIp
		{
			get => _isIp;

			set
			{
				_isIp = value;
				Mask = _isIp ? MaskIp : MaskUl;
				StartValue = _isIp ? StartValueIp : StartValueUl;
				OnPropertyChanged(nameof(Mask));
				OnPropertyChanged(nameof(StartValue));
			}
		}

		protected void OnPropertyChanged(string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Registered under the name IsIp; IsIpProperty below refers to this same field.
		/// </summary>
		public static readonly DependencyProperty StateProperty =
		   DependencyProperty.Register(nameof(IsIp),
			typeof(bool),
			typeof(InnBehavior),
			new PropertyMetadata(true, OnIsIpChanged));

		public static readonly DependencyProperty IsIpProperty = StateProperty;

		private static void OnIsIpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((InnBehavior)d).IsIp = (bool)e.NewValue;
		}

	}
}
