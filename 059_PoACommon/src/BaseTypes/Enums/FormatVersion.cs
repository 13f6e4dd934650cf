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
        OnDovel501,

        // The names under which the providers, mappers and services of 086, 096, 117, 167 and 075 ask for them.
        NONE = Default,
        ON_DOV502_REF = OnDov502RefType,
        Dov502 = OnDov502RefType,
        Схема_НО_502 = OnDov502RefType,
        ON_NODOVER503_XML = NoDover503RefType,
        Dov502Ref = NoDover503RefType,
        NoDoverV503 = NoDover503RefType,
        ON_DOV502_XML = OnDov502,
        Схема_Doverster_502 = OnDov502,
        // 167's import reads the main document (Dover5_09), the electronic PoA that create (075, Ver502POA) writes under
        // an ON_DOVEL name, and turns it into the ON_DOV copy it stores (Dovel5_10); signing (096) and sender
        // identification (117) read the stored electronic PoA.
        Dovel5_10 = OnDov502,
        ON_DOVEL501_XML = OnDovel501,
        Ver502POA = OnDovel501,
        Электронный_НотЗаверение = OnDovel501,
        Dover5_09 = OnDovel501,
        Format5_04 = OnDovel501,
        v72 = OnDovel501
    }
}
