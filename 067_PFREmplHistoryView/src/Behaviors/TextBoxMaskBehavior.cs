using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace PFR_EmplHistoryView.Behaviors
{
	/// <summary>
	/// Поведения для текстового поля с маской ввода данных
	/// </summary>
	public class TextBoxMaskBehavior : Behavior<TextBox>
	{
		private Regex _regex;
		private string _lastText;
		private string _skipSymbols;
		private string _removedSymbol;

		/// <summary>
		/// Начальный текст для поля <see cref="TextBox"/>
		/// </summary>
		public string StartValue { get; set; }
		/// <summary>
		/// Может ли <see cref="TextBox.Text"/> быть пустым
		/// </summary>
		public bool CanBeEmpty { get; set; }
		/// <summary>
		/// Маска на проверку данных
		/// </summary>
		public string Mask
		{
			// Mask must be set before the behaviour is attached, because OnAttached uses the regex
			// at once.
			set { _regex = new Regex(value); }
		}
		/// <summary>
		/// Список символов, которые нужно пропускать
		/// </summary>
		public string SkipSymbols
		{
			get { return _skipSymbols; }
			set { _skipSymbols = value; }
		}
		/// <summary>
		/// Базовый симовл . Который при удалений будет заменять текущий
		/// </summary>
		public string BaseSymbol
		{
			set { _removedSymbol = value; }
		}
		/// <summary>
		/// Барботчик событий. Из-за обработчика такие поведения называются интерактивными
		/// </summary>
		protected override void OnAttached()
		{
			// Text that does not match the mask is replaced by StartValue before TextChanged is
			// subscribed, so the replacement is not rolled back.
			_lastText = AssociatedObject.Text;

			if (!_regex.IsMatch(_lastText))
			{
				_lastText = StartValue;
				AssociatedObject.Text = StartValue;
			}
			//устанавливает обработчикидля событий
			AssociatedObject.TextChanged += AssociatedObject_TextChanged;
			// Caret navigation works only when SkipSymbols is set. SetSelection reads it without a
			// null check.
			if (_skipSymbols != null)
			{
				AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
				AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
				// Moves the initial selection onto the first editable character.
				AssociatedObject_SelectionChanged(null, null);
			}
			AssociatedObject.GetBindingExpression(TextBox.TextProperty);
			AssociatedObject.GotFocus += AssociatedObjectOnGotFocus;
			AssociatedObject.LostFocus += AssociatedObject_LostFocus;
			// When the box is unfocused and shows only StartValue, the text is cleared, so the
			// placeholder appears only while the box has focus.
			AssociatedObjectOnGotFocus(null, null);
		}

		private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
		{
			// The empty text is kept only when CanBeEmpty is true. Otherwise TextChanged restores
			// the last text that matched the mask.
			if (AssociatedObject.Text.Equals(StartValue))
			{
				AssociatedObject.Text = string.Empty;
			}
		}

		private void AssociatedObjectOnGotFocus(object sender, RoutedEventArgs e)
		{
			if (AssociatedObject.IsFocused.Equals(true) && string.IsNullOrEmpty(AssociatedObject.Text))
			{
				AssociatedObject.Text = StartValue;
			}
			else
			{
				if (AssociatedObject.IsFocused.Equals(false) && AssociatedObject.Text == StartValue)
				{
					AssociatedObject.Text = string.Empty;
				}
			}
		}

		/// <summary>
		/// Событие при нажатии определенных клавиш
		/// </summary>
		private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			var position = AssociatedObject.SelectionStart;
			switch (e.Key)
			{
				//Если влево
				case Key.Left:
					//Отменяет обработку комбинации преддействия
					e.Handled = true;
					//если не левее 0
					if (position > 0)
					{
						//Сдвигает курсор на одну символ . Функции указывают идти в соответствии с правилами
						SetSelection(position - 1, i => i - 1, i => i + 1);
					}
					break;
				//Если вправо
				case Key.Right:
					//если не правее чем длинна текста - 1, то сдвиг выполняет само текстовое поле
					if (position < AssociatedObject.Text.Length - 1)
					{
						break;
					}
					//Отменяет обработку комбинации преддействия
					e.Handled = true;
					break;
				//Если нажат backspase
				case Key.Back:
					//Отменяет обработку комбинации преддействия
					e.Handled = true;
					// The character at SelectionStart, which is the one kept selected, is replaced
					// by BaseSymbol rather than removed, so the length and the mask positions stay
					// fixed. With the caret past the end, the last character is used instead.
					var deletedIndex = position;
					//Если длинна позиции указателя больше длинны текста, то он уменьшается
					if (position >= AssociatedObject.Text.Length)
					{
						deletedIndex--;
					}

					//Отключем SelectionChanged
					AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
					//Убирает символ влево от курсора и заменяет его на стартовый
					AssociatedObject.Text = AssociatedObject.Text.Remove(deletedIndex, 1).Insert(deletedIndex, _removedSymbol);
					//Сдвигает курсор на одну символ. Функции указывают идти в соответствии с правилами
					SetSelection(position - 1, i => i - 1, i => i + 1);
					break;
				//Если нажат Delete
				case Key.Delete:
					//Отменяет обработку комбинации преддействия
					e.Handled = true;
					if (position < AssociatedObject.Text.Length)
					{
						//Отключем SelectionChanged
						AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
						//Убирает символ вправо от курсора и заменяет его на стартовый
						AssociatedObject.Text = AssociatedObject.Text.Remove(position, 1).Insert(position, _removedSymbol);
						//Если не последний символ
						var nextStart = position >= AssociatedObject.Text.Length - 1 ? position : position + 1;
						//Сдвигает курсор на одну символ. Функции указывают идти в соответствии с правилами
						SetSelection(nextStart, i => i + 1, i => i - 1);
					}
					break;
			}
		}

		/// <summary>
		/// Событие при изменение текста
		/// </summary>
		private void AssociatedObject_TextChanged(object sender, TextChangedEventArgs e)
		{
			//Берем текст из поля
			var newText = AssociatedObject.Text;
			//Если текст в соответствии в маске или фокус не установлен и пустой
			if (_regex.IsMatch(newText) || AssociatedObject.IsFocused.Equals(false) && CanBeEmpty && string.IsNullOrEmpty(newText))
			{
				// The last accepted text is remembered so it can be restored when input is
				// rejected.
				_lastText = newText;
				return;
			}
			//иначе
			var newCaretIndex = AssociatedObject.CaretIndex;
			//если длинна курсора больше 0
			if (newCaretIndex > 0)
			{
				// Rejected input: restoring _lastText enters this handler again, which then
				// accepts it. The caret steps back one place to where the rejected character was
				// typed.
				newCaretIndex--;
			}
			//вставляем последние 
			AssociatedObject.Text = _lastText;
			//уменьшаем индекс
			AssociatedObject.CaretIndex = newCaretIndex;
		}

		/// <summary>
		/// Событие установки курсора
		/// </summary>
		private void AssociatedObject_SelectionChanged(object sender, RoutedEventArgs e)
		{
			SetSelection(AssociatedObject.SelectionStart, i => i + 1, i => i - 1);
		}

		/// <summary>
		/// Установить позицию выделения
		/// </summary>
		/// <param name="start">Стартовая позиция выделения</param>
		/// <param name="step">Ф-ция обработки выделения строки</param>
		/// <param name="fallbackStep">Ф-ция обработки выделения строки</param>
		private void SetSelection(int start, Func<int, int> step, Func<int, int> fallbackStep)
		{
			//отрубаем обработку выделения
			AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
			//Если не получилось установить позицию выделения, то применяем вторую
			if (!SetSelection(start, step))
			{
				// Example: with text "(1_)", SkipSymbols "()" and start 3, the forward search
				// finds nothing, so the backward search selects index 2. A one-character selection
				// is then forced.
				SetSelection(start, fallbackStep);
			}

			//если длинна выделения не равно один
			if (AssociatedObject.SelectionLength != 1)
			{
				//выделяем один символ
				AssociatedObject.SelectionLength = 1;
			}
			//устанавливаем обработку событий выделений
			AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
		}


		/// <summary>
		/// Устанавливает позицию выделения
		/// </summary>
		/// <param name="start">Стартовая позиция выделения</param>
		/// <param name="func">Функция обработки выделения строки</param>
		/// <returns></returns>
		private bool SetSelection(int start, Func<int, int> func)
		{
			//записываем в переменную текст в поле
			var text = AssociatedObject.Text;
			//если выделенная позиция больше 0 и меньше длинны текста
			for (; start >= 0 && start < text.Length; start = func.Invoke(start))
			{
				//если выделенный символ не является пропускаемым 
				if (!_skipSymbols.Contains(text[start]))
				{
					//то мы устанавливаем позиция выделения
					AssociatedObject.SelectionStart = start;
					// Returns false when start is already outside the text, or when only skip
					// symbols lie in that direction.
					return true;
				}
			}
			return false;
		}

	}
}
