namespace MK.Interface.Models.Enums
{
    /// <summary>
    /// Тип мк
    /// </summary>
    public enum MkType
    {
        /// <summary>
        /// Desktop версия -оффлайн
        /// </summary>
        Desktop,

        /// <summary>
        /// Web версия
        /// </summary>
        Online
    }
}
