using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Torritix.DordeTor.Client.AutoObjectMapper
{
    /// <summary>
    /// Shallow copy of same-named public properties between objects of possibly different types.
    /// </summary>
    public static class ObjectMapperExtensions
    {
        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> ReadableProperties = new();

        private static readonly ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>> WritableProperties = new();

        /// <summary>
        /// Copies every public readable property of source (by its runtime type) to the public
        /// property of the same name on target whose setter is public. A value is copied when it
        /// fits the target property's type (including T to Nullable&lt;T&gt; and back, and null
        /// when the target accepts null and the declared types match); references are copied as
        /// they are, not cloned. An enum value is written as its name into a string property; a
        /// string is parsed into an enum property and left out when it names no member. Any other
        /// mismatch, indexers and read-only or non-public setters are skipped, leaving the target's
        /// value unchanged. Throws ArgumentNullException when source or target is null.
        /// </summary>
        public static void CopyTo(this object source, object target)
        {
            ArgumentNullException.ThrowIfNull(source);
            ArgumentNullException.ThrowIfNull(target);

            Dictionary<string, PropertyInfo> targetProperties = WritableProperties.GetOrAdd(target.GetType(), FindWritableProperties);

            foreach (PropertyInfo sourceProperty in ReadableProperties.GetOrAdd(source.GetType(), FindReadableProperties))
            {
                if (!targetProperties.TryGetValue(sourceProperty.Name, out PropertyInfo targetProperty))
                {
                    continue;
                }

                object value = sourceProperty.GetValue(source);
                if (TryConvert(value, sourceProperty.PropertyType, targetProperty.PropertyType, out object converted))
                {
                    targetProperty.SetValue(target, converted);
                }
            }
        }

        private static bool TryConvert(object value, Type sourceType, Type targetType, out object converted)
        {
            converted = value;
            Type targetCore = Nullable.GetUnderlyingType(targetType) ?? targetType;

            if (value == null)
            {
                Type sourceCore = Nullable.GetUnderlyingType(sourceType) ?? sourceType;
                bool acceptsNull = !targetType.IsValueType || targetCore != targetType;
                return acceptsNull && (targetType.IsAssignableFrom(sourceType) || targetCore == sourceCore);
            }

            if (targetCore.IsInstanceOfType(value))
            {
                return true;
            }

            if (value is Enum && targetType == typeof(string))
            {
                converted = value.ToString();
                return true;
            }

            if (value is string text && targetCore.IsEnum)
            {
                return Enum.TryParse(targetCore, text, false, out converted)
                    || Enum.TryParse(targetCore, text, true, out converted);
            }

            return false;
        }

        private static PropertyInfo[] FindReadableProperties(Type type)
        {
            return MostDerived(type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod(false) != null))
                .Values
                .ToArray();
        }

        private static Dictionary<string, PropertyInfo> FindWritableProperties(Type type)
        {
            return MostDerived(type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetSetMethod(false) != null));
        }

        /// <summary>
        /// One property per name; when a derived type hides a base property with "new", the most
        /// derived declaration wins.
        /// </summary>
        private static Dictionary<string, PropertyInfo> MostDerived(IEnumerable<PropertyInfo> properties)
        {
            Dictionary<string, PropertyInfo> byName = new(StringComparer.Ordinal);
            foreach (PropertyInfo property in properties)
            {
                if (!byName.TryGetValue(property.Name, out PropertyInfo known)
                    || known.DeclaringType.IsAssignableFrom(property.DeclaringType))
                {
                    byName[property.Name] = property;
                }
            }

            return byName;
        }
    }
}
