// Stand-in for the Dahomey.Json package's option extensions (not served): SetupExtensions installs a System.Text.Json
// contract resolver that runs the object-mapping conventions registered for a type when its contract is built.
using System;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Dahomey.Json.Serialization.Converters.Mappings;

namespace Dahomey.Json
{
    public static class JsonSerializerOptionsExtensions
    {
        private static readonly ConditionalWeakTable<JsonSerializerOptions, ObjectMappingConventionRegistry> Registries = new();

        public static JsonSerializerOptions SetupExtensions(this JsonSerializerOptions options)
        {
            var registry = options.GetObjectMappingConventionRegistry();
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(typeInfo => registry.Apply(options, typeInfo));
            options.TypeInfoResolver = resolver;
            return options;
        }

        public static ObjectMappingConventionRegistry GetObjectMappingConventionRegistry(this JsonSerializerOptions options)
            => Registries.GetValue(options, _ => new ObjectMappingConventionRegistry());
    }
}
