// Stand-in for MvvmCross 3's Android binding: reads local:MvxBind="Target Source[, Converter=Name
// [, ConverterParameter=Value]]; ..." on each view and keeps the target in step with the source.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.Droid.Views;

namespace Cirrious.MvvmCross.Binding
{
    /// <summary>
    /// BindTree walks every view under the root and hands each semicolon-separated MvxBind spec to
    /// Bind. Bind finds one property of the source by reflection and pushes its value, passed
    /// through a named converter when one is given, to the target once and again on each
    /// PropertyChanged for that name, posting to the UI thread when needed. Edit texts, seek bars
    /// and spinners write back, and the shared updating flag stops a write from echoing. A missing
    /// property or unknown target throws here, where MvvmCross logs a binding warning and goes on.
    /// </summary>
    public static class MvxBinder
    {
        public static void BindTree(View root, object source)
        {
            foreach (var view in Android.Device.All(root).ToList())
            {
                var spec = view.Attributes?.GetAttributeValue("MvxBind");
                if (spec == null) continue;
                foreach (var binding in spec.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0))
                    Bind(view, source, binding);
            }
        }

        private static void Bind(View view, object source, string spec)
        {
            var parts = spec.Split(',').Select(p => p.Trim()).ToArray();
            var words = parts[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string target = words[0], path = words[1];
            string converterName = Option(parts, "Converter"), parameter = Option(parts, "ConverterParameter");
            var property = source.GetType().GetProperty(path) ?? throw new InvalidOperationException("No property " + path + " on " + source.GetType().Name);
            bool updating = false;

            Func<object> value = () =>
            {
                var raw = property.GetValue(source);
                return converterName == null ? raw : Mvx.Resolve<MvxValueConverterRegistry>().Find(converterName).Convert(raw, typeof(object), parameter, CultureInfo.CurrentCulture);
            };
            Action<object> back = v =>
            {
                if (updating) return;
                updating = true;
                try { property.SetValue(source, v); }
                finally { updating = false; }
            };
            Action apply = () =>
            {
                if (updating) return;
                updating = true;
                try { Apply(view, target, value()); }
                finally { updating = false; }
            };

            switch (target)
            {
                case "Click":
                    // Executes the command without asking CanExecute, unlike MvvmCross, whose
                    // click binding skips Execute when CanExecute(null) is false.
                    view.Click += (s, e) => ((ICommand)value()).Execute(null);
                    return;
                case "Text" when view is EditText edit:
                    edit.TextChanged += (s, e) => back(edit.Text);
                    break;
                case "Progress" when view is SeekBar seek:
                    seek.ProgressChanged += (s, e) => { if (e.FromUser) back(e.Progress); };
                    break;
                case "SelectedItemPosition" when view is Spinner spinner:
                    spinner.ItemSelected += (s, e) => back(e.Position);
                    break;
            }
            apply();
            if (source is INotifyPropertyChanged notify)
                notify.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName != path) return;
                    if (Android.Device.IsUiThread) apply();
                    else Android.Device.Post(apply);
                };
        }

        private static string Option(string[] parts, string name)
        {
            return parts.Skip(1).Select(p => p.Split('=')).Where(p => p[0].Trim() == name).Select(p => p[1].Trim()).FirstOrDefault();
        }

        private static void Apply(View view, string target, object value)
        {
            switch (target)
            {
                case "Text": ((TextView)view).Text = value?.ToString() ?? ""; break;
                case "Progress": ((ProgressBar)view).Progress = Convert.ToInt32(value); break;
                case "Visibility": view.Visibility = value is bool b ? (b ? ViewStates.Visible : ViewStates.Gone) : (ViewStates)value; break;
                case "SelectedItemPosition": ((Spinner)view).SetSelection(Convert.ToInt32(value)); break;
                case "DrawableId": ((ImageView)view).SetImageResource(Convert.ToInt32(value)); break;
                case "BackgroundColor": view.SetBackgroundColor((Color)value); break;
                case "ItemsSource":
                    if (view is MvxListView list) list.ItemsSource = (IEnumerable)value;
                    else ((MvxSpinner)view).ItemsSource = (IEnumerable)value;
                    break;
                default: throw new InvalidOperationException("Unknown binding target " + target);
            }
        }
    }
}
