using System.Threading.Tasks;
using PFR_EmplHistoryView.MassSend.Model.Interfaces;
using PFR_EmplHistoryView.MassSend.View;
using PFR_EmplHistoryView.MassSend.View.ControllItems;

namespace PFR_EmplHistoryView.MassSend.ViewModel
{
    /// <summary>
    /// Sends the mass form's requests once its window is shown, moving the progress on after each; closes the window
    /// when all went, else leaves it open with the count.
    /// </summary>
    public class MainWindowMassViewModel : ProgressBarEdit
    {
        public MainWindowMassViewModel(IZpedModel model, MainWindowMass window)
        {
            Maximum = model.Items.Count;
            window.Loaded += async (sender, e) =>
            {
                if (await Task.Run(() => SendAll(model)))
                    window.Close();
            };
        }

        private bool SendAll(IZpedModel model)
        {
            var failed = 0;
            foreach (var item in model.Items)
            {
                Status = "Запрос по рег. номеру " + item.Zped.Rns;
                if (!model.Send(item))
                    failed++;
                Value++;
            }
            Status = string.Format("Отправлено запросов: {0} из {1}", Maximum - failed, Maximum);
            return failed == 0;
        }
    }
}
