namespace EdoHandler.Regulations.Models.DirectionsInfo
{
    /// <summary>
    /// Which fund certificate a direction encrypts to: the base one or the sick-leave one.
    /// </summary>
    public enum FssCertType
    {
        Base,
        Eln
    }
}
