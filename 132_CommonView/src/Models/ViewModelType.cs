namespace Common.View.Models
{
    /// <summary>
    /// Вид модели представления, которую открывает хост (IWindow) или страница (IViewFactory).
    /// </summary>
    public enum ViewModelType
    {
        Accounting,
        CommonRpn,
        CommonCyrovel,
        CommonFss,
        CommonFssRequirements,
        CommonSocFund,
        CommonPoA,
        SocFundReport,
        DocDraft,
        DocEdit
    }
}
