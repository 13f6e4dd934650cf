/*
 * Provides an enumeration built on classes: each value is a TEnum instance with a name and a typed
 * value, and the set of values is gathered by reflection and cached on the first lookup. Name and
 * value lookups scan that cached set. Equality, hashing and ordering go by Value only, so two
 * instances with equal values count as the same item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalneTro.Abstractions.Exceptions;
using ZalneTro.Abstractions.Extensions;

namespace ZalneTro.Abstractions.Abstract
{
    /// <summary>
    /// Перечисление на классах: значения - публичные статические поля типа TEnum и его наследников.
    /// </summary>
    public abstract class BaseEnum<TEnum, TValue> : IEquatable<TEnum>, IComparable<TEnum>
        where TEnum : BaseEnum<TEnum, TValue>
    {
        /// <summary>
        /// Static field of a generic class, so each closed TEnum type keeps its own cache.
        /// </summary>
        private static List<TEnum> _items;

        protected BaseEnum(string name, TValue value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public TValue Value { get; }

        /// <summary>
        /// All values in declaration order. Fields of the classes derived from TEnum in its assembly
        /// are read once, which also runs their static initializers.
        /// </summary>
        public static List<TEnum> GetAllItems()
        {
            // Null fields are dropped. Distinct by reference keeps one entry for an instance that
            // several fields or types expose, for example a field in TEnum and a field in a
            // subclass that point to the same object.
            _items ??= typeof(TEnum).Assembly.GetTypes()
                .Where(t => typeof(TEnum).IsAssignableFrom(t))
                .SelectMany(t => t.GetFieldsOfType<TEnum>())
                .Where(x => x != null)
                .Distinct<TEnum>(ReferenceEqualityComparer.Instance)
                .ToList();
            // Returns a copy, so callers that change the list leave the cache untouched.
            return new List<TEnum>(_items);
        }

        public static TEnum FromName(string name)
        {
            return TryGetFromName(name, out var item)
                ? item
                : throw new RegulationsEnumNotFoundException($"Значение {typeof(TEnum).Name} с именем [{name}] не найдено");
        }

        public static TEnum FromValue(TValue value)
        {
            return TryGetFromValue(value, out var item)
                ? item
                : throw new RegulationsEnumNotFoundException($"Значение {typeof(TEnum).Name} [{value}] не найдено");
        }

        public static bool TryGetFromName(string name, out TEnum item)
        {
            // The string == comparison is ordinal and case-sensitive. With duplicate names, the
            // first item in list order wins.
            item = GetAllItems().FirstOrDefault(x => x.Name == name);
            return item != null;
        }

        public static bool TryGetFromValue(TValue value, out TEnum item)
        {
            // With duplicate values, the first item in list order wins, and FromValue returns that
            // item.
            item = GetAllItems().FirstOrDefault(x => EqualityComparer<TValue>.Default.Equals(x.Value, value));
            return item != null;
        }

        public bool Equals(TEnum other)
        {
            if (other is null)
                return false;
            // Items with equal Value are equal even when they are different objects of different
            // subclasses.
            return ReferenceEquals(this, other) || EqualityComparer<TValue>.Default.Equals(Value, other.Value);
        }

        public override bool Equals(object obj) => obj is TEnum other && Equals(other);

        /// <summary>
        /// The hash follows Value to stay consistent with Equals; a null Value hashes to 0.
        /// </summary>
        public override int GetHashCode() => Value == null ? 0 : Value.GetHashCode();

        /// <summary>
        /// A null other returns 1, so null sorts before any item.
        /// </summary>
        public int CompareTo(TEnum other) => other is null ? 1 : Comparer<TValue>.Default.Compare(Value, other.Value);

        public override string ToString() => Name;

        public static bool operator ==(BaseEnum<TEnum, TValue> left, BaseEnum<TEnum, TValue> right)
        {
            // Two nulls are equal and one null side is not; otherwise the comparison goes by Value
            // through Equals(TEnum).
            return left is null ? right is null : left.Equals(right as TEnum);
        }

        public static bool operator !=(BaseEnum<TEnum, TValue> left, BaseEnum<TEnum, TValue> right) => !(left == right);

        /// <summary>
        /// A null item throws NullReferenceException here.
        /// </summary>
        public static explicit operator TValue(BaseEnum<TEnum, TValue> item) => item.Value;
    }
}
