/*
 * Extends the class-based enumeration to values scoped by a parent: each Value pairs a parent item
 * with an integer code, so one code can repeat under different parents. Lookups first narrow all
 * items to one parent's children, then match by code or name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalneTro.Abstractions.Exceptions;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Abstractions.Abstract
{
    /// <summary>
    /// Значение регламента внутри родительского значения (ведомства или документооборота):
    /// Value хранит родителя и код внутри него.
    /// </summary>
    public abstract class RegulationsEnum<TEnum, TBaseType> : BaseEnum<TEnum, RegulationsTypeId<TBaseType>>
        where TEnum : RegulationsEnum<TEnum, TBaseType>
        where TBaseType : IEquatable<TBaseType>, IComparable<TBaseType>
    {
        protected RegulationsEnum(string name, RegulationsTypeId<TBaseType> value) : base(name, value)
        {
        }

        public static IEnumerable<TEnum> GetChildrenItems(TBaseType baseType)
        {
            // Static Equals(object, object) calls the parent's Equals, so children match by the
            // parent's Value, and a null baseType matches items with a null parent. Each call
            // rescans all items.
            return GetAllItems().Where(x => Equals(x.Value.BaseType, baseType)).ToList();
        }

        public static bool TryGetFromIntValue(int code, TBaseType baseType, out TEnum item)
        {
            // A code is unique only within one parent; if two children share it, the first in list
            // order wins.
            item = GetChildrenItems(baseType).FirstOrDefault(x => x.Value.Code == code);
            return item != null;
        }

        public static bool TryGetFromName(string name, TBaseType baseType, out TEnum item)
        {
            item = GetChildrenItems(baseType).FirstOrDefault(x => x.Name == name);
            return item != null;
        }

        public static TEnum FromIntValue(int code, TBaseType baseType)
        {
            return TryGetFromIntValue(code, baseType, out var item)
                ? item
                : throw new RegulationsEnumNotFoundException($"Значение {typeof(TEnum).Name} с кодом [{code}] для [{baseType}] не найдено");
        }

        /// <summary>
        /// Combines the parent and the code, so items with the same code under different parents
        /// usually hash apart.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(Value.BaseType, Value.Code);

        /// <summary>
        /// Код внутри родителя
        /// </summary>
        public static explicit operator int(RegulationsEnum<TEnum, TBaseType> item) => item.Value.Code;
    }
}
