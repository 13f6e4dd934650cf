/*
 * Composite-format templates for user-facing error texts, filled through numbered placeholders;
 * AuthFailedError has none.
 */
namespace PoA.Common
{
    public static class PoAErrorTextConst
    {
        public static string SchemaError => "При проверке по схеме были найдены следующие ошибки.\n{0}";

        public static string SendError => "При попытке отправки произошла ошибка. Текст ошибки:\n{0}";

        /// <summary>
        /// {0} takes the attempted action, {1} the missing id.
        /// </summary>
        public static string PoANotFoundException => "При попытке {0}, передан идентификатор доверенности, которого нет в БД. Id={1}. При повторной ошибке обратитесь к администратору!";

        public static string AuthFailedError =>
            "Проверьте данные пользователя: адрес эл. почты, имя и пароль. Они находятся в меню Параметры — Настройки ящиков\n" +
            "Если данные верны, проблема с редактором. Попробуйте открыть доверенность позднее или обратитесь в техподдержку";

        /// <summary>
        /// {0} attempted action, {1} what failed, {2} the reason.
        /// </summary>
        public static string ImportError => "При попытке {0}, не удалось {1}.Причина:\n{2}";

        /// <summary>
        /// {0} attempted action, {1} the address checked, {2} the reason.
        /// </summary>
        public static string PingFailedException => "При попытке {0}, не удалось проверить доступность адреса {1}. Прчина\n{2}";
    }
}
