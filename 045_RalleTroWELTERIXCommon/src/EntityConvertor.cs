/*
 * Turns a list of objects into a DataTable using reflection. Every public readable property of T
 * becomes a column, and each list item becomes a row. An empty list gives a table with columns but
 * no rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Jalmevo.Shared.Exceptions;

namespace RalleTro.WELTERIX.Common
{
    public static class EntityConvertor
    {
        public static DataTable ConvertEntityListToDataTable<T>(IList<T> list)
        {
            var possiblePropertiListInfo = new Dictionary<string, PropertyInfo>();
            var entityType = typeof(T);
            var entityDataTable = new DataTable();
            var nullablePropertyNames = new Dictionary<string, string>();
            foreach (var propertyInfo in entityType.GetProperties())
            {
                if ((propertyInfo.CanRead) && (propertyInfo.GetGetMethod().IsPublic))
                {
                    // DataColumn does not accept Nullable<T>, so nullable properties are given
                    // their underlying type as the column type.
                    if (!IsNullableType(propertyInfo.PropertyType))
                    {
                        entityDataTable.Columns.Add(propertyInfo.Name, propertyInfo.PropertyType);
                        possiblePropertiListInfo[propertyInfo.Name] = propertyInfo;
                    }
                    else
                    {
                        var types = propertyInfo.PropertyType.GetGenericArguments();
                        if (types.Length != 1)
                            throw new ArgumentException(
                                string.Format(
                                    "Поле {0} имеет тип, который не может быть конвертирован в столбец таблицы ({1})",
                                    propertyInfo.Name, propertyInfo.PropertyType));
                        entityDataTable.Columns.Add(propertyInfo.Name, types[0]);
                        possiblePropertiListInfo[propertyInfo.Name] = propertyInfo;
                        // This dictionary serves as a set; only the keys matter.
                        nullablePropertyNames.Add(propertyInfo.Name, null);
                    }
                }
            }
            var noIndexParameter = new object[] { };
            foreach (var t in list)
            {
                var dataRow = entityDataTable.NewRow();
                foreach (DataColumn dataColumnName in entityDataTable.Columns)
                {
                    var correctedDataColumnName = dataColumnName.ColumnName;
                    var propertyInfo = possiblePropertiListInfo[correctedDataColumnName];
                    if (!nullablePropertyNames.ContainsKey(correctedDataColumnName))
                    {
                        // The value is stored as-is for non-nullable properties.
                        dataRow[dataColumnName] = propertyInfo.GetValue(t, noIndexParameter);
                    }
                    else
                    {
                        // A null value is skipped, so the cell keeps its default DBNull. For
                        // example, an int? property holding null gives DBNull in an int column,
                        // while 5 gives 5.
                        var value = propertyInfo.GetValue(t, noIndexParameter);
                        if (value != null)
                            dataRow[dataColumnName] = value;
                    }
                }
                entityDataTable.Rows.Add(dataRow);
            }
            return entityDataTable;
        }

        private static bool IsNullableType(Type theType)
        {
            return theType.IsGenericType && theType.GetGenericTypeDefinition().Equals(typeof(Nullable<>));
        }
    }
}
