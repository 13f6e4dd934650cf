namespace OnlineMkProxy.Api.Constants
{
    /// <summary>
    /// Constants for path to api methods
    /// </summary>
    public static class ApiPartConstants
    {
        /// <summary>
        /// Загрузка файла с содержимым для проверки
        /// </summary>
        public static string TxFileUpload => "api/mitatro/storage";

        /// <summary>
        /// Проверка того, что такой контент уже был загружен
        /// </summary>
        public static string CheckContentExist => "api/mitatro/info/exist";


        /// <summary>
        /// Для того, чтобы получить авторизовационный токен
        /// </summary>
        public static string Authorize => "api/auth/Authorize";

        /// <summary>
        /// Для того, чтобы получить авторизовационный токен для браузерного расширения
        /// </summary>
        public static string AuthorizeByList
            => "api/auth/AuthorizeByList";

        /// <summary>
        /// Для того, чтобы обновить авторизовационные данные
        /// </summary>
        public static string RefreshToken => "api/auth/RefreshToken";


        /// <summary>
        /// Путь к тестовому методу для проверки доступности сервиса
        /// </summary>
        public static string AuthTestMethod => "api/auth/test";


        /// <summary>
        /// Путь к методу для отправки документов для проверки
        /// </summary>
        public static string SendToValidate => "api/OnlineFc/validateBatch";

        
        /// <summary>
        /// Путь к методу для отправки документов для проверки через клиента с кастомной очередью
        /// </summary>
        public static string SendToValidateInCustomQueue => "api/OnlineFc/validateBatch2";

        /// <summary>
        /// Путь к методу получения результата
        /// </summary>
        public static string GetResult => "api/OnlineFc/get_result";

        /// <summary>
        /// Путь к методу получения версии ФЛК
        /// </summary>
        public static string GetFcVersion => "api/OnlineFcVersion/get_fc_version";
    }
}
