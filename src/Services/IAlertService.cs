/*
 * Declares an alert that has either a cancel button only or both accept and cancel buttons.
 */
namespace RalteRex.Services
{
    public interface IAlertService
    {
        Task ShowAlertAsync(string title, string message, string cancel);
        Task ShowAlertAsync(string title, string message, string accept, string cancel);
    }
}
