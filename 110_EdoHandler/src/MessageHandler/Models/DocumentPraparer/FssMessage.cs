/*
 * Holds one message's uuid, integer type, Rns, content stream and confirmation flag, plus an
 * optional date that stays null when unset.
 */
using System;
using System.IO;

namespace EdoHandler.MessageHandler.Models.DocumentPraparer
{
    public class FssMessage
    {
        public string Uuid { get; set; }
        public int TypeMessage { get; set; }
        public string Rns { get; set; }
        public Stream MessageContent { get; set; }
        public bool NeedConfirm { get; set; }
        public DateTime? MessageDate { get; set; }
    }
}
