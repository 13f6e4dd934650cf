namespace CommonModule.Interfaces.PackageDesc.Common
{
    /// <summary>
    /// Identifier and type are both kept as strings; no numeric code is stored here.
    /// </summary>
    public interface ISubjectDesc
    {
        /// <summary>
        /// Subject identifier, defined in table
        /// FRMR001 “Identifiers of object types”
        /// </summary>
        string Identifier { get; set; }

        /// <summary>
        /// Subject type identifier 
        /// </summary>
        string Type { get; set; }
    }
}
