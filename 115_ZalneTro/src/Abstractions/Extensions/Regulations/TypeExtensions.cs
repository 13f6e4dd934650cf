/*
 * Reflection helper that collects the values of public static fields whose declared type is
 * assignable to TFieldType. FlattenHierarchy includes fields inherited from base types, and each
 * value is read with a null target because the fields are static.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZalneTro.Abstractions.Extensions.Regulations
{
    public static class TypeExtensions
    {
        public static List<TFieldType> GetFieldsOfType<TFieldType>(this Type type)
        {
            return type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .Where(p => typeof(TFieldType).IsAssignableFrom(p.FieldType))
                .Select(pi => (TFieldType)pi.GetValue(null))
                .ToList();
        }
    }
}
