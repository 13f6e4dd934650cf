/*
 * Flat statistics doc-flow row that implements IConvertedDocFlow. It holds status, visibility,
 * folder and crypto settings, the reporting period, and confirmation and protocol strings, plus
 * organization, document type and OKPO data.
 */
using System;
using Db.Interfaces.Common;

namespace Db.Interfaces.Entities.MainDb.OldStat
{
    public class Stat : IConvertedDocFlow
    {
        public string DocFlowId { get; set; }

        public string Description { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// A bool here, while FssTable.IsHide is a string.
        /// </summary>
        public bool IsHide { get; set; }

        public DateTime SendDate { get; set; }

        public string ExtraPath { get; set; }

        public int IsNew { get; set; }

        public string BoxName { get; set; }

        public string User { get; set; }

        public int Folder { get; set; }

        /// <summary>
        /// Spelled Cryptotype, while FssTable uses CryptoType.
        /// </summary>
        public int Cryptotype { get; set; }

        public int Docs { get; set; }

        public string FileName { get; set; }

        public string Destination { get; set; }

        public string TaxRange { get; set; }

        public string TaxYear { get; set; }

        public int SubType { get; set; }

        public string ConfirmSos { get; set; }

        public string ConfirmTogs { get; set; }

        public string Protocol { get; set; }

        public string OrgName { get; set; }

        public string DocType { get; set; }

        public string DocOkpo { get; set; }

        /// <summary>
        /// A short, as on Emails, FssTable and Rpn.
        /// </summary>
        public short Converted { get; set; }
    }
}
