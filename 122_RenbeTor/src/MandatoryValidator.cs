using System;


namespace RenbeTor
{
    /// <summary>
    /// Представляет валидатор, проверяющий, содержит ли переданное значение данные.
    /// </summary>
    public class MandatoryValidator : IValueValidator
    {
        /// <summary>
        /// Возвращает признак того, имеет ли значение.
        /// </summary>
        /// <param name="value">Проверяемое значение.</param>
        /// <returns>Если значение имеет значение, то null, иначе сообщение об ошибке.</returns>
        public string Validate(string value)
        {
            // Корректировка значения
            if (value != null)
                value = value.Trim();

            // Проверка обязательности
            if (String.IsNullOrEmpty(value))
                return "отсутствует обязательное значение";
            else
                return null;
        }
    }
}
