/*
 * Flat Rpn doc-flow row that implements IConvertedDocFlow. It holds send date, INN/KPP, KND,
 * organization, period, file, destination and description strings, plus Circuit, Folder and a
 * short Converted value.
 */
using System;
using Db.Interfaces.Common;

namespace Db.Interfaces.Entities.MainDb.OldRpn
{
    public class Rpn : IConvertedDocFlow
    {
        public string DocFlowId { get; set; }

        public string BoxName { get; set; }

        public DateTime SendDate { get; set; }

        public string Inn { get; set; }

        public string Kpp { get; set; }

        public string Knd { get; set; }

        public string OrgName { get; set; }

        /// <summary>
        /// TaxRange and TaxYear are strings, as they are in FssTable and Stat.
        /// </summary>
        public string TaxRange { get; set; }

        public string TaxYear { get; set; }

        public string Filename { get; set; }

        public string Destination { get; set; }

        public string Description { get; set; }

        public int Circuit { get; set; }

        public short Converted { get; set; }

        public int Folder { get; set; }
    }
}
