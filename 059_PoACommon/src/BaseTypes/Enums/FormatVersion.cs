namespace PoA.Common.BaseTypes.Enums
{
    /// <summary>
    /// Устаревшие версии формата. В дальнейшем используется только Default
    /// </summary>
    public enum FormatVersion
    {
        /// <summary>
        /// Zero is Default, and the legacy members follow as 1 to 4, so reordering them changes
        /// their numeric values.
        /// </summary>
        Default = 0,
        OnDov502RefType,
        NoDover503RefType,
        OnDov502,
        OnDovel501
    }
}
