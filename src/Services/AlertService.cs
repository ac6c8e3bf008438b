using System.Threading.Tasks;

namespace RalteRex.Services
{
    public class AlertService: IAlertService
    {
        // Read at each alert: the service is built before the shell becomes the main page.
        private Page _page => Application.Current?.MainPage;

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
