/*
 * Creates a SQLite file database for any context type. It validates the location, creates the
 * directory if needed, builds the context from a connection string, creates the schema and checks
 * it with a query. Failures are logged with all inner exception messages and rethrown.
 */
using System;
using System.IO;
using System.Linq;
using Helper.Static.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace OnlineMkProxy.Db.SqlLite.Support
{
    public class DbInitializerSupport
    {
        /// <summary>
        /// Метод для создания БД Sqlite
        /// </summary>
        /// <param name="pathToFolder">Путь к папке с БД</param>
        /// <param name="nameOfDb">Имя файла БД</param>
        /// <typeparam name="TDbContext">Тип контекста</typeparam>
        /// <typeparam name="TDbOneOfSet">Тип одного сета из контекста</typeparam>
        public static TDbContext EnsureSqLiteCreated<TDbContext, TDbOneOfSet, TTypeOfLogger>(ILogger<TTypeOfLogger> logger,
            string pathToFolder,
            string nameOfDb)
            where TDbContext : DbContext
            where TDbOneOfSet : class
        {
            // The logger type's name prefixes the messages, so the calling class can be told apart
            // in the logs.
            var classSrtName = typeof(TTypeOfLogger).Name;
            try
            {
                if (string.IsNullOrEmpty(pathToFolder)) throw new ArgumentException(classSrtName + " Не передан путь к папке где хранить БД pathToFolder");
                if (string.IsNullOrEmpty(nameOfDb)) throw new ArgumentException(classSrtName + " Не передано имя файла БД nameOfDb");
                if (!Directory.Exists(pathToFolder))
                {
                    logger.LogTrace($"{classSrtName} Создаем директорию для базы данных [{pathToFolder}]");
                    Directory.CreateDirectory(pathToFolder);
                    // Re-checks that the directory exists after CreateDirectory returns.
                    if (!Directory.Exists(pathToFolder)) throw new Exception($"Не удалось создать директорию по пути [{pathToFolder}]");
                }
                var dbSqLiteToFilePath = Path.Combine(pathToFolder, nameOfDb);
                logger.LogInformation($"{classSrtName} База данных [{dbSqLiteToFilePath}]");
                var conectionStr = $"Data Source={dbSqLiteToFilePath};";
                // The context is built by Activator.CreateInstance, so TDbContext needs a public
                // constructor that takes one string. Without it the call throws, and the outer
                // catch logs and rethrows.
                logger.LogInformation($"{classSrtName} Создаем объект контекста");
                // Выбираем специальный константный конструктор, который принимает строку подключения
                var dbContext = (TDbContext)Activator.CreateInstance(typeof(TDbContext), conectionStr);
                logger.LogInformation($"{classSrtName} Объект контекста бд был создан");
                try
                {
                    // EnsureCreated builds the tables only when the database does not exist yet
                    // and logs true in that case, false otherwise; an existing file keeps its
                    // schema.
                    logger.LogInformation($"Результат создания БД [{dbContext.Database.EnsureCreated()}]");
                    // The connection is checked first, then a real table of TDbOneOfSet is
                    // queried, so a missing or broken schema fails here rather than on first use.
                    if (!dbContext.Database.CanConnect()) throw new Exception($"Проверка подключения к базе данных не удачна");
                    // Дергаем какую-нибудь таблицу чтобы бд накатилась
                    dbContext.Set<TDbOneOfSet>().Count();
                }
                catch (Exception initEx)
                {
                    logger.LogError($"Ошибка при инициализации базы данных таблицами {classSrtName}! {ExceptionHelper.GetAllInnerExceptionMessage(initEx)}");
                    // After this rethrow the outer catch logs the same failure a second time.
                    throw;
                }

                return dbContext;
            }
            catch (Exception ex)
            {
                logger.LogError($"Ошибка при инициализации работы с базой данных {classSrtName}! {ExceptionHelper.GetAllInnerExceptionMessage(ex)}");
                throw;
            }
        }
    }
}
