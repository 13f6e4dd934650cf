using System;
using RalleTro.WELTERIX.CRM.BE;
using RalleTro.WELTERIX.Common.BE;

namespace Jalmevo.WELTERIX.DocEngineProviders
{
    /// <summary>
    /// Exposes a subscriber's details by property name as strings, for use in templates.
    /// </summary>
    public class NsiAbonent
    {
		private readonly IAbonent _abonent;

    	private static readonly Type NsiAbonentType = typeof(NsiAbonent);
    	private static readonly Type IabonentType = typeof(IAbonent);
    	private static readonly Type IlightAbonentType = typeof(ILightAbonent);

        /// <summary>
        /// Private: instances are created only through the static Resolve.
        /// </summary>
        private NsiAbonent(IAbonent abonent)
        {
        	_abonent = abonent;
        }

		/// <summary>
		/// Если у абонента выбрана Юридическая форма 'Юридическое лицо', 
		/// то параметру задается значение true, иначе false.
		/// </summary>
		public bool UsedULLegalForm
		{
			get
			{
				return _abonent.LegalFormType == AbonentLegalFormTypes.UlLegalForm;
			}
		}

		/// <summary>
		/// Если у абонента есть данные по ИНН,
		/// то параметру передается значение ИНН. Иначе пустая строка.
		/// </summary>
		public string INN
		{
			get { return _abonent.Inn; }
		}

		/// <summary>
		/// Если у абонента есть данные по КПП,
		/// то параметру передается значение КПП. Иначе пустая строка.
		/// </summary>
		public string KPP
		{
			get { return _abonent.Kpp; }
		}

		/// <summary>
		/// Если у абонента есть данные по Наименованию,
		/// то параметру передается это значение. Иначе пустая строка.
		/// </summary>
		public string Name
		{
			get { return _abonent.Name; }
		}

		/// <summary>
		/// Если у абонента есть данные по Идентификатору,
		/// то  параметру передается это значение. Иначе пустая строка.
		/// </summary>
		public string Identity
		{
			get { return _abonent.Id.ToString(); }
		}

		/// <summary>
		/// Если у абонента есть данные по ID ПФР оператора,
		/// то параметру передается это значение.
		/// </summary>
		public Guid PFROperatorId
		{
			get { return _abonent.OperatorUpfrId; }
		}

		/// <summary>
		/// Если у абонента есть данные по ID ФСС оператора,
		/// то параметру передается это значение.
		/// </summary>
		public Guid FSSOperatorId
		{
			get { return _abonent.OperatorFssId; }
		}

		/// <summary>
		/// Если у абонента есть данные по ID ФНС оператора,
		/// то параметру передается это значение.
		/// </summary>
		public Guid FNSOperatorId
		{
			get { return _abonent.OperatorIfnsId; }
		}

		/// <summary>
		/// Если у абонента есть данные по ID ТОГС оператора,
		/// то параметру передается это значение.
		/// </summary>
		public Guid TOGSOperatorId
		{
			get
			{
				return _abonent.OperatorTogsId;
			}
		}

		/// <summary>
		/// Если учеток данного абонента не выполнена синхронизация,
		/// то параметру передается false, иначе - true.	
		/// </summary>
		public bool? IsBalanceSateOk
		{
			get { return _abonent.IsBalanceSateOk; }
		}

		/// <summary>
		/// Регистрационный номер ПФР для абонента   
		/// </summary>
		public string PFRRegNumber
		{
			get { return _abonent.PfrRegNumber; }
		}

		/// <summary>
		/// Регистрационный номер ФСС для абонента   
		/// </summary>
		public string FSSRegNumber
		{
			get { return _abonent.FssRegNumber; }
		}

		/// <summary>
		/// Только референт 
		/// </summary>
		public bool IsReferentOnly
		{
			// A null flag counts as false.
			get { return _abonent.IsReferentOnly == true; }
		}

		/// <summary>
		/// Используемая схема налогообложения
		/// </summary>
		public bool UsedCommonTaxation
		{
			get { return _abonent.TaxationType == AbonentTaxationTypes.CommonTaxation; }
		}

		/// <summary>
		/// Lookup order is this class, then IAbonent, then ILightAbonent. The first type that
		/// declares the name wins, so own properties such as INN shadow same-named ones on the
		/// interfaces. A name found nowhere yields an empty string.
		/// </summary>
		public string Resolve(string propertyName)
		{
			return Resolve(NsiAbonentType, this, propertyName) ??
				   Resolve(IabonentType, _abonent, propertyName) ??
				   Resolve(IlightAbonentType, _abonent, propertyName) ?? string.Empty;
		}

		/// <summary>
		/// Returns null only when the type lacks a public property of that exact, case-sensitive
		/// name. A property that is present but holds null yields an empty string, which still
		/// stops the ?? chain in the caller.
		/// </summary>
		private static string Resolve(Type type, object obj, string propertyName)
		{
			var property = type.GetProperty(propertyName);
			if (property == null) return null;

			var value = property.GetValue(obj, null);
			return value != null ? value.ToString() : string.Empty;
		}

		public static string Resolve(IAbonent abonent, string propertyName)
        {
		    return new NsiAbonent(abonent).Resolve(propertyName);
		}
    }
}
