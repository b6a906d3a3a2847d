// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Droid.Platform): the Android setup, the UI-thread
// dispatcher, the view presenter that opens "<Name>View" for "<Name>ViewModel", and the current top activity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;

namespace Cirrious.MvvmCross.Droid.Platform
{
    /// <summary>
    /// Initialize clears the container, registers the setup itself as dispatcher, presenter and
    /// top-activity source, runs InitializeFirstChance and the bootstrap actions of the setup's
    /// assembly, then creates and initializes the app. After that it registers each concrete
    /// ValueConverter type of the app's and setup's assemblies under its name without that suffix,
    /// and calls InitializeLastChance last. Show starts the activity named after the view model
    /// with "ViewModel" turned into "View", passing the request as an extra, and Close finishes the
    /// first activity that holds the given view model.
    /// </summary>
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    public abstract class MvxAndroidSetup : IMvxAndroidCurrentTopActivity, IMvxMainThreadDispatcher, IMvxViewPresenter
    {
        protected MvxAndroidSetup(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        public Context ApplicationContext { get; private set; }
        public IMvxApplication App { get; private set; }

        protected abstract IMvxApplication CreateApp();
        protected virtual void InitializeFirstChance() { }
        protected virtual void InitializeLastChance() { }

        public void Initialize()
        {
            Mvx.ClearAll();
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(this);
            Mvx.RegisterSingleton<IMvxViewPresenter>(this);
            Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(this);
            Mvx.RegisterSingleton<IMvxPluginManager>(new MvxPluginManager("Droid"));
            var converters = new MvxValueConverterRegistry();
            Mvx.RegisterSingleton(converters);
            InitializeFirstChance();
            var appAssembly = GetType().Assembly;
            foreach (var type in appAssembly.GetTypes().Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t) && !t.IsAbstract))
                ((IMvxBootstrapAction)Activator.CreateInstance(type)).Run();
            App = CreateApp();
            App.Initialize();
            foreach (var type in new[] { App.GetType().Assembly, appAssembly }.SelectMany(a => a.GetTypes())
                .Where(t => t.Name.EndsWith("ValueConverter") && !t.IsAbstract && typeof(IMvxValueConverter).IsAssignableFrom(t)))
                converters.Add(type.Name.Substring(0, type.Name.Length - "ValueConverter".Length), (IMvxValueConverter)Activator.CreateInstance(type));
            InitializeLastChance();
        }

        public Activity Activity { get { return Android.Device.Top; } }

        public bool RequestMainThreadAction(Action action)
        {
            if (Android.Device.IsUiThread) action();
            else Android.Device.Post(action);
            return true;
        }

        public void Show(MvxViewModelRequest request)
        {
            var viewName = request.ViewModelType.Name.Replace("ViewModel", "View");
            var viewType = GetType().Assembly.GetTypes().First(t => t.Name == viewName && typeof(Activity).IsAssignableFrom(t));
            var intent = new Intent(Activity ?? ApplicationContext, viewType);
            intent.PutExtra(MvxActivityHelper.RequestExtra, request);
            Android.Device.Run(() => (Activity ?? ApplicationContext).StartActivity(intent));
        }

        public void Close(IMvxViewModel viewModel)
        {
            var activity = Android.Device.Activities.OfType<IMvxView>().FirstOrDefault(v => v.ViewModel == viewModel) as Activity;
            activity?.Finish();
        }
    }
}

namespace Cirrious.MvvmCross.Binding
{
    /// <summary>Value converters by name (SecondString for SecondStringValueConverter).</summary>
    public class MvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> converters = new Dictionary<string, IMvxValueConverter>();

        public void Add(string name, IMvxValueConverter converter)
        {
            converters[name] = converter;
        }

        public IMvxValueConverter Find(string name)
        {
            return converters.TryGetValue(name, out var converter) ? converter : throw new KeyNotFoundException("No value converter " + name);
        }
    }
}
