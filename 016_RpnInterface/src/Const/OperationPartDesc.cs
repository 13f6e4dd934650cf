/*
 * Holds fixed Russian phrases, one per operation on groups, document flows, transactions,
 * certificates, visualizations and notes; each is a noun-phrase fragment, not a full sentence.
 */
namespace Rpn.Interface.Const
{
    /// <summary>
    /// Every member is a static get-only property returning a constant literal, so callers never
    /// need an instance.
    /// </summary>
    public class OperationPartDesc
    {
        public static string RpnGroups => "получения списка групп";

        public static string RpnDocFlowsList => "получения списка документооборотов";

        public static string RpnDocFlowCommonInfo => "получения информации по документообороту";

        public static string RpnDocFlowReadChangeStatus => "изменении статуса по документообороту";

        public static string RpnDocFlowTransaction => "получения информации о транзакции";

        public static string RpnCert => "получения сертификата";

        public static string RpnVisualization => "создания визуализации";

        public static string RpnDocFlowVisualization => "создания визуализации статуса документооборота";

        public static string RpnTransactionWithSign => "создания zip файла с ЭП";

        public static string NoteCreation => "создания заметки";

        public static string NoteEdit => "изменения заметки";

        public static string NoteDelete => "удаления заметки";

        /// <summary>
        /// Unlike NoteDelete, the phrase names deleting all notes at once.
        /// </summary>
        public static string NotesDelete => "удаления всех заметок";

        public static string NotesGet => "получения списка заметок";
    }
}
