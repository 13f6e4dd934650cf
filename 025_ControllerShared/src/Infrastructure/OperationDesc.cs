/*
 * Holds Russian phrases that name the controllers' operations for error texts. Each phrase is
 * passed as the first argument of ProcessErrorAsync together with the operation's work, as the
 * status and transaction controllers do, so an error is reported in the words of the operation
 * that failed. Each property returns a fixed literal, so a read always gives the same text. Adding
 * an operation means adding a phrase here that fits after the error text's opening words.
 */
namespace Controller.Shared.Infrastructure
{
    /// <summary>
    /// Операции контроллеров для текста ошибки: фраза продолжает «При попытке ...», поэтому пишется со строчной буквы
    /// </summary>
    public static class OperationDesc
    {
        public static string Groups => "получения списка групп";

        public static string DocFlowsList => "получения списка документооборотов";

        public static string DocFlowsChildren => "получения связанных документооборотов";

        public static string DocFlowSickLeave => "установки номера больничного";

        public static string DocFlowSnils => "установки СНИЛС";

        public static string DocFlowCommonInfo => "получения информации по документообороту";

        /// <summary>
        /// Used by the changeReadStatus route of StatusControllerBase.
        /// </summary>
        public static string DocFlowReadChangeStatus => "изменении статуса по документообороту";

        /// <summary>
        /// Shared by both transaction routes of TransInfoControllerBase, so an error in loading the
        /// list and an error in loading one transaction read alike.
        /// </summary>
        public static string DocFlowTransaction => "получения информации о транзакции";

        public static string Cert => "получения сертификата";

        public static string Visualization => "создания визуализации";

        /// <summary>
        /// Kept apart from Visualization so that a failed flow-status visualization is reported
        /// with its own phrase.
        /// </summary>
        public static string DocFlowVisualization => "создания визуализации статуса документооборота";

        public static string TransactionWithSign => "создания zip файла с ЭП";

        public static string NoteCreation => "создания заметки";

        public static string NoteEdit => "изменения заметки";

        public static string NoteDelete => "удаления заметки";

        public static string NotesDelete => "удаления всех заметок";

        public static string NotesGet => "получения списка заметок";

        public static string SendAnswer => "отправки ответа";

        public static string SendAnswerRequestCheckData => "подготовки ответа на запрос проверки данных";

        public static string SendSalaryRequestCheckData => "подготовки сведений о заработке на запрос проверки данных";

        public static string JsSettingsColumns => "работы с настройками столбцов";
    }
}
