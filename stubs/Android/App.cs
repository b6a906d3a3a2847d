// Stand-in for Xamarin.Android's Android.App: activities with their lifecycle (driven by the
// device), tab activities, the activity attribute and alert dialogs.
using System;
using System.Text;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : Context
    {
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public View ContentView { get; private set; }
        public bool IsFinishing { get; internal set; }
        internal bool IsResumed { get; private set; }
        internal bool IsStopped { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        internal void PerformCreate() { OnCreate(null); }
        internal void PerformStart() { IsStopped = false; OnStart(); }
        internal void PerformRestart() { IsStopped = false; OnRestart(); OnStart(); }
        internal void PerformResume() { if (IsResumed) return; IsResumed = true; OnResume(); OnWindowFocusChanged(true); }
        internal void PerformPause() { if (!IsResumed) return; IsResumed = false; OnPause(); }
        internal void PerformStop() { IsStopped = true; OnStop(); }
        internal void PerformDestroy() { OnDestroy(); }
        internal void DeliverResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }

        public virtual void SetContentView(int layoutResId)
        {
            SetContentView(LayoutInflater.From(this).Inflate(layoutResId, null));
        }

        public virtual void SetContentView(View view)
        {
            ContentView = view;
        }

        public View FindViewById(int id)
        {
            return ContentView?.FindViewById(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        public void Finish()
        {
            Device.Run(() => Device.Finish(this));
        }

        public void RunOnUiThread(Action action)
        {
            if (Device.IsUiThread) action();
            else Device.Post(action);
        }
    }

    public class TabActivity : Activity
    {
        public TabHost TabHost
        {
            get { return FindViewById<TabHost>(Android.Resource.Id.TabHost); }
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
    }

    public class AlertDialog
    {
        private string title, message, positive, negative;
        private EventHandler<DialogClickEventArgs> onPositive, onNegative;

        /// <summary>Presses a button: the dialog closes, then its handler runs.</summary>
        public void Press(bool positiveButton)
        {
            Device.Dialog = null;
            var handler = positiveButton ? onPositive : onNegative;
            handler?.Invoke(this, new DialogClickEventArgs());
        }

        public override string ToString()
        {
            var text = new StringBuilder("[dialog] ").Append(title).Append(" | ").Append(message).Append(" | [").Append(positive).Append(']');
            if (negative != null) text.Append(" [").Append(negative).Append(']');
            return text.ToString();
        }

        public class Builder
        {
            private readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title) { dialog.title = title; return this; }
            public Builder SetMessage(string message) { dialog.message = message; return this; }
            /// <summary>
            /// This stub ignores the flag, unlike Android, where it decides whether Back or a touch
            /// outside the dialog can dismiss it.
            /// </summary>
            public Builder SetCancelable(bool cancelable) { return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.positive = text;
                dialog.onPositive = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.negative = text;
                dialog.onNegative = handler;
                return this;
            }

            public AlertDialog Show()
            {
                Device.Dialog = dialog;
                Device.Print(dialog.ToString());
                return dialog;
            }
        }
    }
}
