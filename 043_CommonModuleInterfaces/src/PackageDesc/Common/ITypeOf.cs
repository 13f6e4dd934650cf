namespace CommonModule.Interfaces.PackageDesc.Common
{
    public interface ITypeOf
    {
        /// <summary>
        /// Type of document flow(EDID)
        /// </summary>
        int TypeInCode { get; }
        string Type { get; }
        /// <summary>
        /// Returns the code in its regulation text form, as opposed to the int in TypeInCode.
        /// </summary>
        string GetTypeInCodeLikeRegulation();
       
    }
}
