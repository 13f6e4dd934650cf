namespace IxdeTro.Interface.Support
{
    /// <summary>
    /// Имя и версия криптопровайдера.
    /// </summary>
    public interface ICspVersion
    {
        string ProvName { get; }

        uint MajorVer { get; }

        uint MinorVer { get; }

        uint BuildVer { get; }
    }
}
