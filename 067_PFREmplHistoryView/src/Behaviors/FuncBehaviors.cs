using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace PFR_EmplHistoryView.Behaviors
{
	/// <summary>
	/// Поведения (для элементов)
	/// </summary>
	public class FocusBehavior
	{
		/// <summary>
		/// Устанавливает фокус в элемент если всё загрузилось
		/// </summary>
		public static readonly DependencyProperty FocusedOnLoadProperty = DependencyProperty.RegisterAttached(
				"FocusedOnLoad", typeof (bool), typeof (FocusBehavior),
				new FrameworkPropertyMetadata(false, FocusedOnLoadChanged));

		/// <summary>
		/// Метод установки значения для <see cref="FocusedOnLoadProperty"/>
		/// </summary>
		/// <param name="element"></param>
		/// <param name="value"></param>
		public static void SetFocusedOnLoad(UIElement element, bool value)
		{
			element.SetValue(FocusedOnLoadProperty, value);
		}
		/// <summary>
		/// Метод получения значения для <see cref="FocusedOnLoadProperty"/>
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public static bool GetFocusedOnLoad(UIElement element)
		{
			return (bool) element.GetValue(FocusedOnLoadProperty);
		}

		/// <summary>
		/// Обработчик события изменения значения для <see cref="FocusedOnLoadProperty"/>
		/// </summary>
		private static void FocusedOnLoadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			//событие не произошло
			if (!(d is FrameworkElement element))
				return;
			//если установили значение
			if (e.NewValue.Equals(true))
			{
				// Focus is taken on load and again each time the element becomes visible, so a
				// panel that is hidden and shown again gets focus back.
				element.Loaded += OnLoadedFocus;
				element.IsVisibleChanged += OnVisibleFocus;
			}
			//если отключили
			else
			{
				element.Loaded -= OnLoadedFocus;
				element.IsVisibleChanged -= OnVisibleFocus;
			}
		}

		private static void OnLoadedFocus(object sender, RoutedEventArgs ea) => ((UIElement) sender).Focus();

		private static void OnVisibleFocus(object sender, DependencyPropertyChangedEventArgs ea)
		{
			//если видно
			if (ea.NewValue.Equals(true))
			{
				((UIElement) sender).Focus();
			}
		}
		/// <summary>
		/// Устанавливаем фокус в элемент после её открытия
		/// </summary>
		public static readonly DependencyProperty FocusChangedProperty = DependencyProperty.RegisterAttached(
			"FocusChanged", typeof(ICommand), typeof(FocusBehavior),
			new FrameworkPropertyMetadata(null, FocusChangedChanged));
		/// <summary>
		/// Метод установки значения для <see cref="FocusChangedProperty"/>
		/// </summary>
		/// <param name="element"></param>
		/// <param name="value"></param>
		public static void SetFocusChanged(UIElement element, ICommand value)
		{
			element.SetValue(FocusChangedProperty, value);
		}
		/// <summary>
		/// Метод получения значения для <see cref="FocusChangedProperty"/>
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public static ICommand GetFocusChanged(UIElement element)
		{
			return (ICommand) element.GetValue(FocusChangedProperty);
		}

		/// <summary>
		/// Обработчик события изменения значения для <see cref="FocusChangedProperty"/>
		/// </summary>
		private static void FocusChangedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			//событие не произошло
			var element = d as FrameworkElement;
			// Only a FrameworkElement gets the handler. Any other target is ignored without error.
			if (element == null)
				return;
			ICommand command;

			command = null;
			//выполняем функцию
			if (e.NewValue is ICommand comm)
			{
				command = comm;
				// The command receives the new IsKeyboardFocused value: true when keyboard focus
				// is gained and false when it is lost. A null command is skipped.
				element.IsKeyboardFocusedChanged -= OnIsKeyboardFocusedChanged;
				element.IsKeyboardFocusedChanged += OnIsKeyboardFocusedChanged;
			}
			else
				element.IsKeyboardFocusedChanged -= OnIsKeyboardFocusedChanged;

		}

		private static void OnIsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs ea)
		{
			var command = (sender as DependencyObject)?.GetValue(FocusChangedProperty) as ICommand;
			command?.Execute(ea.NewValue);
		}
	}

	/// <summary>
	/// Поведение для текстового поля по фокусировке на фокус при открытии окна
	/// </summary>
	public class TextBoxFocusInteractiveBehavior : Behavior<TextBox>
	{
		/// <summary>
		/// Фокус какого символа ( с какого начинать )
		/// </summary>
		public int CaretIndex { get; set; }
		/// <summary>
		/// Устанавливаем фокус в элемент после её открытия
		/// </summary>
		public bool SetFocusOnLoad { get; set; }

		/// <summary>
		/// Event-обработчик при открытии поведения
		/// </summary>
		protected override void OnAttached()
		{
			// Read only at attach time, so setting SetFocusOnLoad later has no effect.
			if (SetFocusOnLoad)
			{
				AssociatedObject.Loaded += AssociatedObjectOnLoaded;
				AssociatedObject.IsVisibleChanged += AssociatedObjectOnIsVisibleChanged;
			}
		}

		private void AssociatedObjectOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			//если видно форму
			if (e.NewValue.Equals(true))
			{
				//то нужно установить курсор в нужную позицию
				AssociatedObject.Focus();
				// CaretIndex is applied each time the box is shown again, not only on first load.
				AssociatedObject.CaretIndex = CaretIndex;
			}
		}

		/// <summary>
		/// Выполняется при загрузке
		/// </summary>
		private void AssociatedObjectOnLoaded(object sender, RoutedEventArgs e)
		{
			AssociatedObject.Focus();

			AssociatedObject.CaretIndex = CaretIndex;
		}
	}
}
