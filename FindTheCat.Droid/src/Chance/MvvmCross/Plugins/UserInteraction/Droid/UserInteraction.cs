/*
 * Shows the dialogs of IUserInteraction on Android. Each call looks up the top activity when it is
 * made and builds an AlertDialog on that activity's UI thread. Every text goes through text, so
 * the name of a string resource becomes that resource's string. AlertAsync reuses Alert and
 * completes its task from the OK button's callback, while ConfirmAsync builds its own two-button
 * dialog.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Platform;

namespace Chance.MvvmCross.Plugins.UserInteraction.Droid
{
    /// <summary>
    /// Alert dialogs on the current top activity, shown on the UI thread.
    /// </summary>
    public class UserInteraction : IUserInteraction
    {
        protected Activity CurrentActivity
        {
            // Resolved on every access, so a dialog goes to whichever activity is on top when the
            // method is called.
            get { return Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity; }
        }

        public void Alert(string message, Action done = null, string title = "", string okButton = "OK")
        {
            var activity = CurrentActivity;
            activity.RunOnUiThread(() =>
            {
                new AlertDialog.Builder(activity)
                    .SetMessage(text(activity, message))
                    .SetTitle(text(activity, title))
                    .SetPositiveButton(text(activity, okButton), (sender, e) => { if (done != null) done(); })
                    .Show();
            });
        }

        public Task AlertAsync(string message, string title = "", string okButton = "OK")
        {
            var tcs = new TaskCompletionSource<object>();
            // The task completes only from the OK button's handler.
            Alert(message, () => tcs.SetResult(null), title, okButton);
            return tcs.Task;
        }

        public Task<bool> ConfirmAsync(string message, string title = "", string okButton = "OK", string cancelButton = "Cancel")
        {
            var tcs = new TaskCompletionSource<bool>();
            var activity = CurrentActivity;
            activity.RunOnUiThread(() =>
            {
                new AlertDialog.Builder(activity)
                    .SetMessage(text(activity, message))
                    .SetTitle(text(activity, title))
                    .SetPositiveButton(text(activity, okButton), (sender, e) => tcs.SetResult(true))
                    .SetNegativeButton(text(activity, cancelButton), (sender, e) => tcs.SetResult(false))
                    .Show();
            });
            return tcs.Task;
        }

        /// <summary>
        /// A value that names a string resource shows that string; other text shows as given.
        /// </summary>
        private static string text(Context context, string value)
        {
            // Null or empty text skips the lookup and is returned as it is. For example, "OK" with
            // no string resource named OK gives id 0, so the dialog shows "OK".
            int id = string.IsNullOrEmpty(value) ? 0 : context.Resources.GetIdentifier(value, "string", context.PackageName);
            return id == 0 ? value : context.Resources.GetString(id);
        }
    }
}
