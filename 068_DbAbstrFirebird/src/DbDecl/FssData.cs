/*
 * Property-only record for an FSS document row, holding identifiers, descriptive text, tax period
 * fields, flags, routing data and status values.
 */
namespace DbAbstr.Firebird.DbDecl
{
    public class FssData : DbAbstr.Interfaces.TblDecl.IFssData
    {
        public int Cid { get; set; }

        public string Xmid { get; set; }

        public string Description { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// A string, while IsNew is an int, so flags need different conversions.
        /// </summary>
        public string IsHide { get; set; }

        /// <summary>
        /// DateTime is a value type, so an unset instance holds DateTime.MinValue rather than null.
        /// </summary>
        public System.DateTime Date { get; set; }

        public string ExtraPath { get; set; }

        public int IsNew { get; set; }

        public string BoxName { get; set; }

        public string Protocol { get; set; }

        public string Typedoc { get; set; }

        public string Taxrange { get; set; }

        public string Taxyear { get; set; }

        public string User { get; set; }

        public int Folder { get; set; }

        public int Cryptotype { get; set; }

        public int Docs { get; set; }

        public string Filename { get; set; }

        public string Destination { get; set; }

        public string Rns { get; set; }

        public string ConfirmSos { get; set; }

        public string ConfirmWithInf { get; set; }

        public string OrgName { get; set; }

        public int Circuit { get; set; }
        
        /// <summary>
        /// A string here, unlike the integer TransStatus in DocFlowTrans, so comparing the two
        /// needs a conversion.
        /// </summary>
        public string TransStatus { get; set; }
    }
}
