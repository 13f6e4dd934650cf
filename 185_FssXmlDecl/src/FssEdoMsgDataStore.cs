namespace FssXmlDecl
{
    /// <summary>
    /// Коды типов сообщений СЭДО, которые пишутся в putMessageRequest/messageType.
    /// </summary>
    public static class FssEdoMsgDataStore
    {
        /// <summary>Подписка работников страхователя на уведомления об ЭЛН.</summary>
        public const int MsgType3 = 3;

        /// <summary>Отписка работников страхователя от уведомлений об ЭЛН.</summary>
        public const int MsgType4 = 4;

        /// <summary>Подписка страхователя на оповещения об ЭЛН.</summary>
        public const int MsgType7 = 7;

        /// <summary>Отписка страхователя от оповещений об ЭЛН.</summary>
        public const int MsgType8 = 8;

        /// <summary>Запрос статуса выплаты пособия.</summary>
        public const int MsgType84 = 84;

        /// <summary>Сведения о застрахованном лице.</summary>
        public const int MsgType86 = 86;

        /// <summary>Ответ на запрос проверки сведений.</summary>
        public const int MsgType101 = 101;

        /// <summary>Уведомление о прекращении отпуска по уходу.</summary>
        public const int MsgType104 = 104;

        /// <summary>Информация о жизненных событиях.</summary>
        public const int MsgType109 = 109;
    }
}
