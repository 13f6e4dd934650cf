namespace ZalneTro.Abstractions.Enums
{
    /// <summary>
    ///     Чем сжат документ
    /// </summary>
    public enum ArchiveType
    {
        None,
        Zip,
        GZip,

        Gzip = GZip
    }
}
