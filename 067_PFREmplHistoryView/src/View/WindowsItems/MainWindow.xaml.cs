namespace PFR_EmplHistoryView.View.WindowsItems
{
    /// <summary>
    /// The single ЗПЭД request window; its DataContext is a MainWindowViewModel.
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
