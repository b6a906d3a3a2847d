// Stand-in for MvvmCross 3 (Cirrious.MvvmCross.ViewModels): application, view models with
// change notification on the main thread, navigation requests handed to a view presenter, commands.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;

namespace Cirrious.MvvmCross.ViewModels
{
    public interface IMvxViewModel
    {
        void Start();
    }

    /// <summary>Runs an action on the UI thread; the platform registers it.</summary>
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action);
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, IDictionary<string, object> parameterValues)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterValues ?? new Dictionary<string, object>();
        }

        public Type ViewModelType { get; private set; }

        public IDictionary<string, object> ParameterValues { get; private set; }
    }

    /// <summary>Shows a view model's view and closes it; the platform registers it.</summary>
    public interface IMvxViewPresenter
    {
        void Show(MvxViewModelRequest request);

        void Close(IMvxViewModel viewModel);
    }

    public abstract class MvxViewModel : IMvxViewModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Start()
        {
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            Action raise = () => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (Mvx.CanResolve<IMvxMainThreadDispatcher>())
                Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(raise);
            else
                raise();
        }

        protected bool ShowViewModel<TViewModel>(object parameterValues = null) where TViewModel : IMvxViewModel
        {
            var values = new Dictionary<string, object>();
            if (parameterValues != null)
            {
                foreach (var property in parameterValues.GetType().GetProperties())
                    values[property.Name] = property.GetValue(parameterValues);
            }
            // Each property value is kept as the object itself, and the request goes straight to
            // the presenter. MvvmCross turns the values into strings and routes the request
            // through its view dispatcher.
            Mvx.Resolve<IMvxViewPresenter>().Show(new MvxViewModelRequest(typeof(TViewModel), values));
            return true;
        }

        protected bool Close(IMvxViewModel viewModel)
        {
            Mvx.Resolve<IMvxViewPresenter>().Close(viewModel);
            return true;
        }
    }

    public interface IMvxApplication
    {
        void Initialize();

        MvxViewModelRequest AppStartRequest { get; }
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        public MvxViewModelRequest AppStartRequest { get; private set; }

        protected IEnumerable<Type> CreatableTypes()
        {
            return GetType().Assembly.CreatableTypes();
        }

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
        {
            AppStartRequest = new MvxViewModelRequest(typeof(TViewModel), null);
        }
    }

    public interface IMvxCommand : ICommand
    {
        void Execute();
    }

    public class MvxCommand : IMvxCommand
    {
        private readonly Action execute;

        public MvxCommand(Action execute)
        {
            this.execute = execute;
        }

        /// <summary>
        /// Takes no can-execute test: CanExecute is always true and CanExecuteChanged drops its
        /// handlers. MvvmCross's MvxCommand can take such a test and raises the event.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute();
        }

        public void Execute()
        {
            execute();
        }
    }
}
