/*
 * Shape of one IFssData record, made only of settable properties; the System import is what lets
 * the Date property use DateTime. IFssStorageOperator looks a record up by Xmid and adds new
 * records of this shape, and Cid is an int here as in the other record types.
 */
using System;

namespace DbAbstr.Interfaces.TblDecl
{
    public interface IFssData
    {
        int Cid { get; set; }
        string Xmid { get; set; }
        string Description { get; set; }
        int Status { get; set; }
        /// <summary>
        /// A string, whereas IsNew below is an int.
        /// </summary>
        string IsHide { get; set; }
        DateTime Date { get; set; }
        string ExtraPath { get; set; }
        int IsNew { get; set; }
        string BoxName { get; set; }
        string Protocol { get; set; }
        string Typedoc { get; set; }
        string Taxrange { get; set; }
        string Taxyear { get; set; }
        string User { get; set; }
        int Folder { get; set; }
        int Cryptotype { get; set; }
        int Docs { get; set; }
        string Filename { get; set; }
        string Destination { get; set; }
        string Rns { get; set; }
        string ConfirmSos { get; set; }
        string ConfirmWithInf { get; set; }
        string OrgName { get; set; }
        int Circuit { get; set; }
        /// <summary>
        /// A string, whereas IDocFlowTrans.TransStatus is an int.
        /// </summary>
        string TransStatus { get; set; }
    }
}
