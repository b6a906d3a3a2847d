using System;
using System.Threading.Tasks;

namespace Chance.MvvmCross.Plugins.UserInteraction
{
    /// <summary>
    /// Dialogs shown by the platform; the async versions complete when a button is pressed.
    /// </summary>
    public interface IUserInteraction
    {
        void Alert(string message, Action done = null, string title = "", string okButton = "OK");

        Task AlertAsync(string message, string title = "", string okButton = "OK");

        Task<bool> ConfirmAsync(string message, string title = "", string okButton = "OK", string cancelButton = "Cancel");
    }
}
