using System.Collections.Generic;
using System.Text.Json;
using Dahomey.Json.Serialization.Converters.Mappings;

namespace OnlineMkProxy.Support.Extension
{
	/// <summary>
	/// Сериализовщик для обработки полей, которые мы не хотим сериализировать
	/// </summary>
	public class SelectiveSerializer : IObjectMappingConvention
	{
		private readonly HashSet<string> _ignoreProps;
		private readonly IObjectMappingConvention _defaultObjectMappingConvention = new DefaultObjectMappingConvention();

		/// <summary>
		/// Конструктор обработчика поля для игнорирования сериализации
		/// </summary>
		/// <param name="propNamesToIgnore">Поля, которые мы не хотим сериализировать</param>
		public SelectiveSerializer(IEnumerable<string> propNamesToIgnore)
		{
			// Duplicate names collapse into one entry. Matching is case-sensitive and ordinal.
			_ignoreProps = new HashSet<string>(propNamesToIgnore);
		}

		/// <summary>
		/// Метод обработчик 
		/// </summary>
		/// <param name="options">Параметры опций сериализации</param>
		/// <param name="objectMapping">Объекты для применения сериализации</param>
		/// <typeparam name="T">Какой тип объектов сериализируем</typeparam>
		public void Apply<T>(JsonSerializerOptions options, ObjectMapping<T> objectMapping)
		{
			// The default convention runs first so the member mappings exist before they are
			// filtered.
			_defaultObjectMappingConvention.Apply(options, objectMapping);

			foreach (var memberMapping in objectMapping.MemberMappings)
			{
				if (memberMapping is MemberMapping<T> concreteMemberMapping)
				{
					// The predicate ignores the object being written, so a member is excluded for
					// every value. Members with no name are never written. Mappings that are not
					// MemberMapping<T> keep the default behaviour.
					concreteMemberMapping.SetShouldSerializeMethod(o => memberMapping.MemberName != null && !_ignoreProps.Contains(memberMapping.MemberName));
				}
			}
		}
	}
}
