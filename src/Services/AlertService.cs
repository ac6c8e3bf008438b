using RalteRex.View.ModalView.CustomAlert;
using System.Threading.Tasks;

namespace RalteRex.Services
{
    public class AlertService: IAlertService
    {
        private readonly Page _page;

        public AlertService()
        {
            _page = Application.Current?.MainPage;
        }

        public Task ShowAlertAsync(string title, string message, string cancel)
        {
            return _page.DisplayAlert(title, message, cancel);
        }


        public Task ShowAlertAsync(string title, string message, string accept, string cancel)
        {
            return _page.DisplayAlert(title, message, accept, cancel);
        }
    }
}
