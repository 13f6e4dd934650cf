/*
 * Internal copy of the same reflection helper. It returns the values of public static fields,
 * inherited ones included, whose field type can be assigned to TFieldType, cast and gathered into
 * a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZalneTro.Abstractions.Extensions
{
    static class TypeExtensions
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
