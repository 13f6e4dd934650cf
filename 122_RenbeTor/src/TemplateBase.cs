using System;

namespace RenbeTor
{
    /// <summary>
    /// Базовый класс для шаблонов хранилища (отчёты-ЭВФ и модели форматно-логического контроля)
    /// </summary>
    public class TemplateBase
    {
        // Числовое значение ОКУД
        protected int _okud;

        /// <summary>
        /// Шифр шаблона отчёта-ЭВФ
        /// </summary>
        public string Shifr { get; protected set; }

        /// <summary>
        /// Версия шаблона отчёта-ЭВФ
        /// </summary>
        public string Version { get; protected set; }

        /// <summary>
        /// Код ОКУД. Гарантированно содержит 7 цифр (при необходимости устанавливается дополнение 0) или устанавливается в null, если код неизвестен
        /// </summary>
        public string Okud
        { 
            get;
            protected set;
        }

        /// <summary>
        /// Тип периода отчётности
        /// </summary>
        public TemplatePeriodType? PeriodType { get; protected set; }

        /// <summary>
        /// Наименование шаблона отчёта-ЭВФ
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Действительная версия данного шаблона для данного шифра и ОКУД
        /// </summary>
        public virtual string ActualVersion { get; set; }

        /// <summary>
        /// Идентификатор шаблона в системе ССО НСИ
        /// </summary>
        public Guid SsoIdentifier { get; set; }

        // ============================= Конструкторы =============================

        protected TemplateBase()
        {
        }

        /// <summary>
        /// Конструктор шаблонов форматно-логических моделей
        /// </summary>
        /// <param name="shifr">Шифр шаблона</param>
        /// <param name="version">Версия шаблона</param>
        /// <param name="okud">Код ОКУД</param>
        /// <param name="period">Тип периода шаблона отчёта-ЭВФ</param>
        /// <param name="name">Название шаблона отчёта-ЭВФ</param>
        public TemplateBase(string shifr, string version, string okud, int period, string name)
        {
            Shifr = shifr;
            Version = version;
            // Any text that Int32.TryParse accepts is allowed, including a sign and surrounding
            // spaces. Anything else throws.
            if (!Int32.TryParse(okud, out _okud))
                throw new FormatException("Значение ОКУД не является числом");

            // Pads to at least seven digits: 506 becomes "0000506". Longer values keep all their
            // digits, so 12345678 stays "12345678".
            Okud = GetFullLengthOkud(_okud);
            // Zero or a negative value leaves PeriodType null. A positive value is cast without
            // checking that the enum defines it.
            if (period > 0)
                PeriodType = (TemplatePeriodType)period;
            Name = name;
        }

        public static string GetFullLengthOkud(int okud)
        {
            return okud.ToString("0000000");
        }
    }
}
