using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace Db.Common.Repo.PoARepo
{
    /// <summary>
    /// Выполнение текстов запросов IPoARawQuery
    /// </summary>
    internal static class RawSql
    {
        /// <summary>
        /// Значения первого столбца каждой строки результата
        /// </summary>
        public static async Task<List<T>> SelectFirstColumn<T>(this DbContext context, string sql)
        {
            await context.Database.OpenConnectionAsync();
            try
            {
                await using var command = context.Database.GetDbConnection().CreateCommand();
                command.CommandText = sql;
                command.Transaction = context.Database.CurrentTransaction?.GetDbTransaction();
                await using var reader = await command.ExecuteReaderAsync();
                var result = new List<T>();
                while (await reader.ReadAsync())
                    result.Add(await reader.GetFieldValueAsync<T>(0));
                return result;
            }
            finally
            {
                await context.Database.CloseConnectionAsync();
            }
        }

        /// <summary>
        /// Текст поиска для строкового литерала запроса: в нижнем регистре (запросы сравнивают lower(...)), кавычки
        /// удвоены.
        /// </summary>
        public static string SearchText(string text) => (text ?? string.Empty).ToLower().Replace("'", "''");
    }
}
