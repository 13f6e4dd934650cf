/*
 * Flat Fss doc-flow row that implements IConvertedDocFlow. It holds identifiers, integer status
 * and folder values, the reporting period, file, destination and confirmation strings, and a short
 * Converted value.
 */
using Db.Interfaces.Common;
using System;

namespace Db.Interfaces.Entities.MainDb.Fss
{
    public class FssTable : IConvertedDocFlow
    {
        public string DocFlowId { get; set; }

        public string Description { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// A string here, while Stat.IsHide is a bool.
        /// </summary>
        public string IsHide { get; set; }

        public DateTime Date { get; set; }

        public string ExtraPath { get; set; }

        public int IsNew { get; set; }

        public string BoxName { get; set; }

        public string Protocol { get; set; }

        public string TypeDoc { get; set; }

        public string TaxRange { get; set; }

        public string TaxYear { get; set; }

        public string User { get; set; }

        /// <summary>
        /// Defaults to 0 here, while FssDocFlow.Folder starts at 10.
        /// </summary>
        public int Folder { get; set; }

        public int CryptoType { get; set; }

        public int Docs { get; set; }

        public string Filename { get; set; }

        public string Destination { get; set; }

        public string Rns { get; set; }

        public string ConfirmSos { get; set; }

        public string ConfirmWithInf { get; set; }

        public string OrgName { get; set; }

        public int Circuit { get; set; }

        /// <summary>
        /// A string, although Status is an int.
        /// </summary>
        public string TransStatus { get; set; }

        public int Cid { get; set; }

        public short Converted { get; set; }
    }
}
