namespace PFR_EmplHistoryView.MassSend.View
{
    /// <summary>
    /// The mass form's window: the progress of its requests (a ProgressBarEdit as DataContext).
    /// </summary>
    public partial class MainWindowMass
    {
        public MainWindowMass()
        {
            InitializeComponent();
        }
    }
}
