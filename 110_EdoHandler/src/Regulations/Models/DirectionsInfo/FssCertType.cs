namespace EdoHandler.Regulations.Models.DirectionsInfo
{
    /// <summary>
    /// Which fund certificate a direction encrypts to: the base one or the sick-leave one; FssCriptoPro is the
    /// name under which 055's DocumentPreparer test sets it.
    /// </summary>
    public enum FssCertType
    {
        Base,
        Eln,
        FssCriptoPro
    }
}
