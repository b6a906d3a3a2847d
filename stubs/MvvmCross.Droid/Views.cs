// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.Droid.Views and the binding's list views): activities
// that create or receive their view model and bind their layouts, the splash screen, MvxListView, MvxSpinner.
using System;
using System.Collections;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.ViewModels;

namespace Cirrious.MvvmCross.Droid.Views
{
    /// <summary>
    /// Each activity loads its view model in OnCreate and binds its layout to it in SetContentView,
    /// so the view model must be loaded before the layout is set. LoadViewModel returns the
    /// instance that CreateIntentFor put in the intent. Without one, it builds the view model from
    /// the request, fills the parameter object of its one-argument Init from matching request
    /// values, then calls Init and Start. The splash activity shows its layout, and on resume posts
    /// a step that creates and initializes the setup once per application context, shows the app's
    /// start request and finishes.
    /// </summary>
    public interface IMvxView
    {
        IMvxViewModel ViewModel { get; set; }
    }

    internal static class MvxActivityHelper
    {
        public const string RequestExtra = "mvx.request";
        public const string InstanceExtra = "mvx.viewmodel";

        /// <summary>The instance handed over, or a new one with Init(Parameters) and Start() called.</summary>
        public static IMvxViewModel LoadViewModel(Intent intent)
        {
            if (intent.Extras.TryGetValue(InstanceExtra, out var instance))
                return (IMvxViewModel)instance;
            var request = (MvxViewModelRequest)intent.Extras[RequestExtra];
            var viewModel = (IMvxViewModel)Activator.CreateInstance(request.ViewModelType);
            var init = request.ViewModelType.GetMethods().FirstOrDefault(m => m.Name == "Init" && m.GetParameters().Length == 1);
            if (init != null)
            {
                var parameters = Activator.CreateInstance(init.GetParameters()[0].ParameterType);
                foreach (var property in parameters.GetType().GetProperties())
                    if (request.ParameterValues.TryGetValue(property.Name, out var value))
                        property.SetValue(parameters, Convert.ChangeType(value, property.PropertyType));
                init.Invoke(viewModel, new[] { parameters });
            }
            viewModel.Start();
            return viewModel;
        }

        public static Intent CreateIntentFor(Context context, IMvxViewModel viewModel)
        {
            var viewName = viewModel.GetType().Name.Replace("ViewModel", "View");
            var type = context.GetType().Assembly.GetTypes().First(t => t.Name == viewName);
            return new Intent(context, type).PutExtra(InstanceExtra, viewModel);
        }
    }

    public class MvxActivity : Activity, IMvxView
    {
        public IMvxViewModel ViewModel { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ViewModel = MvxActivityHelper.LoadViewModel(Intent);
        }

        public override void SetContentView(int layoutResId)
        {
            base.SetContentView(layoutResId);
            MvxBinder.BindTree(ContentView, ViewModel);
        }
    }

    public class MvxTabActivity : TabActivity, IMvxView
    {
        public IMvxViewModel ViewModel { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ViewModel = MvxActivityHelper.LoadViewModel(Intent);
        }

        public override void SetContentView(int layoutResId)
        {
            base.SetContentView(layoutResId);
            MvxBinder.BindTree(ContentView, ViewModel);
        }

        /// <summary>An intent whose activity gets this very view model.</summary>
        protected Intent CreateIntentFor(IMvxViewModel viewModel)
        {
            return MvxActivityHelper.CreateIntentFor(this, viewModel);
        }
    }

    /// <summary>Shows the splash layout, runs the app's setup once, opens the app's start and finishes.</summary>
    public class MvxSplashScreenActivity : Activity
    {
        private readonly int resourceId;
        private static MvxAndroidSetup setup;

        protected MvxSplashScreenActivity(int resourceId)
        {
            this.resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(resourceId);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Android.Device.Post(() =>
            {
                if (setup == null || setup.ApplicationContext != ApplicationContext)
                {
                    var type = GetType().Assembly.GetTypes().First(t => typeof(MvxAndroidSetup).IsAssignableFrom(t) && !t.IsAbstract);
                    setup = (MvxAndroidSetup)Activator.CreateInstance(type, ApplicationContext);
                    setup.Initialize();
                }
                setup.Show(setup.App.AppStartRequest);
                Finish();
            });
        }
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.Views
{
    /// <summary>A list whose rows are its ItemTemplate inflated and bound to each item.</summary>
    public class MvxListView : ListView
    {
        private IEnumerable itemsSource;

        public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var template = attrs.GetAttributeValue("MvxItemTemplate");
            ItemTemplateId = Android.Device.ResourceId("layout", template.Substring(template.IndexOf('/') + 1));
        }

        public int ItemTemplateId { get; set; }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                RemoveAllViews();
                if (value == null) return;
                // Inflates and binds a row for each item at once, unlike the MvvmCross
                // MvxListView, which hands items to an adapter that creates rows as they are
                // shown.
                foreach (var item in value)
                {
                    var row = LayoutInflater.From(Context).Inflate(ItemTemplateId, this);
                    MvxBinder.BindTree(row, item);
                }
            }
        }
    }

    public class MvxSpinner : Spinner
    {
        public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IEnumerable ItemsSource
        {
            get { return Items; }
            set { Items = value == null ? new object[0] : value.Cast<object>().ToList(); }
        }
    }
}
