namespace PFR_EmplHistoryView.Service
{
    /// <summary>
    /// Check state of one form field: its group (a <see cref="RequiredFidlsTypeEnum"/> value), whether its error may
    /// be shown yet, and the result of its last check.
    /// </summary>
    public class ValueInfo
    {
        public ValueInfo() : this((int)RequiredFidlsTypeEnum.Common)
        {
        }

        public ValueInfo(int typeOf)
        {
            TypeOf = typeOf;
            GoodParametrs = true;
        }

        public int TypeOf { get; }

        public bool Visible { get; private set; }

        public bool GoodParametrs { get; private set; }

        public void SetVisible()
        {
            Visible = true;
        }

        /// <summary>
        /// Takes the text of a check: empty or null means the field is good.
        /// </summary>
        public void SetGoodParametrs(string checkResult)
        {
            GoodParametrs = string.IsNullOrEmpty(checkResult);
        }
    }
}
