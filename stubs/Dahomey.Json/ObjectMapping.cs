// Stand-in for the Dahomey.Json package's object mappings (not served): an ObjectMapping<T> lists the members that
// System.Text.Json writes for T, and a convention may give each member a should-serialize predicate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace Dahomey.Json.Serialization.Converters.Mappings
{
    public interface IObjectMappingConvention
    {
        void Apply<T>(JsonSerializerOptions options, ObjectMapping<T> objectMapping);
    }

    public interface IMemberMapping
    {
        string MemberName { get; }
    }

    public class MemberMapping<T> : IMemberMapping
    {
        internal MemberMapping(JsonPropertyInfo property) => Property = property;

        internal JsonPropertyInfo Property { get; }

        public string MemberName => Property.Name;

        public void SetShouldSerializeMethod(Func<object, bool> shouldSerialize)
            => Property.ShouldSerialize = (obj, _) => shouldSerialize(obj);
    }

    /// <summary>
    /// This type keeps only the member list and the type's contract, whereas the real Dahomey.Json
    /// ObjectMapping&lt;T&gt; also offers mapping calls such as AutoMap and MapMember, which this
    /// stub lacks.
    /// </summary>
    public class ObjectMapping<T>
    {
        private readonly List<IMemberMapping> _memberMappings = new();

        internal ObjectMapping(JsonTypeInfo typeInfo) => TypeInfo = typeInfo;

        internal JsonTypeInfo TypeInfo { get; }

        public IEnumerable<IMemberMapping> MemberMappings => _memberMappings;

        internal void AddMemberMapping(IMemberMapping memberMapping) => _memberMappings.Add(memberMapping);
    }

    /// <summary>
    /// Maps every member that System.Text.Json writes for the type, under its JSON name.
    /// </summary>
    public class DefaultObjectMappingConvention : IObjectMappingConvention
    {
        public void Apply<T>(JsonSerializerOptions options, ObjectMapping<T> objectMapping)
        {
            foreach (var property in objectMapping.TypeInfo.Properties)
                objectMapping.AddMemberMapping(new MemberMapping<T>(property));
        }
    }

    public class ObjectMappingConventionRegistry
    {
        private readonly Dictionary<Type, IObjectMappingConvention> _conventions = new();

        public void RegisterConvention(Type type, IObjectMappingConvention convention) => _conventions[type] = convention;

        internal void Apply(JsonSerializerOptions options, JsonTypeInfo typeInfo)
        {
            if (typeInfo.Kind != JsonTypeInfoKind.Object || !_conventions.TryGetValue(typeInfo.Type, out var convention))
                return;

            var mapping = Activator.CreateInstance(typeof(ObjectMapping<>).MakeGenericType(typeInfo.Type),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { typeInfo }, null);
            typeof(IObjectMappingConvention).GetMethods().Single(m => m.Name == nameof(IObjectMappingConvention.Apply))
                .MakeGenericMethod(typeInfo.Type).Invoke(convention, new[] { options, mapping });
        }
    }
}
