using System;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Db.Common.ModelBuilders
{
    /// <summary>
    /// Имена столбцов, которые построитель модели не задал явно: имя свойства через подчёркивания
    /// ("IdDocFlow" -> "id_doc_flow"), в верхнем регистре для БД доверенностей. Дата-время хранится как TIMESTAMP
    /// (без часового пояса), как в Firebird.
    /// </summary>
    internal static class ColumnNames
    {
        public static void Apply(ModelBuilder modelBuilder, bool upperCase)
        {
            foreach (var entityType in modelBuilder.Model.GetEntityTypes())
            {
                foreach (var property in entityType.GetProperties())
                {
                    if (property.FindAnnotation(RelationalAnnotationNames.ColumnName) == null)
                        property.SetColumnName(upperCase ? Snake(property.Name).ToUpperInvariant() : Snake(property.Name));
                    if (property.ClrType == typeof(DateTime) || property.ClrType == typeof(DateTime?))
                        property.SetColumnType("timestamp");
                }
            }
        }

        private static string Snake(string name)
        {
            var result = new StringBuilder();
            for (var i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) &&
                    (!char.IsUpper(name[i - 1]) || i + 1 < name.Length && char.IsLower(name[i + 1])))
                    result.Append('_');
                result.Append(char.ToLowerInvariant(name[i]));
            }
            return result.ToString();
        }
    }
}
