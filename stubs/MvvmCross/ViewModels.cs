// Stands in for MvvmCross (not served here): view models, property-change notification, bundles and view model requests.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Navigation.EventArguments;
using Newtonsoft.Json;

namespace MvvmCross.ViewModels
{
    /// <summary>Raises PropertyChanged on the calling thread.</summary>
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));
            return Task.CompletedTask;
        }

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            // If the expression is not a member access, this stub raises PropertyChanged with a
            // null name, whereas MvvmCross throws.
            var member = property.Body as MemberExpression ?? (property.Body as UnaryExpression)?.Operand as MemberExpression;
            return RaisePropertyChanged(member?.Member.Name);
        }
    }

    public interface IMvxViewModel
    {
        void Prepare();
        Task Initialize();
        /// <summary>The running or finished Initialize, set by whoever started it.</summary>
        Task InitializeTask { get; set; }
        void ViewAppeared();
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        protected MvxViewModel()
        {
        }

        public Task InitializeTask { get; set; }

        public virtual void Prepare()
        {
        }

        public virtual Task Initialize()
        {
            return Task.CompletedTask;
        }

        /// <summary>Called by the host when the view is shown.</summary>
        public virtual void ViewAppeared()
        {
        }

        protected virtual void InitFromBundle(IMvxBundle parameters)
        {
        }

        internal void CallInitFromBundle(IMvxBundle parameters)
        {
            InitFromBundle(parameters);
        }
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest()
        {
        }

        public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterBundle?.Data;
            PresentationValues = presentationBundle?.Data;
        }

        public Type ViewModelType { get; set; }
        public IDictionary<string, string> ParameterValues { get; set; }
        public IDictionary<string, string> PresentationValues { get; set; }
    }

    public class MvxViewModelRequest<TViewModel> : MvxViewModelRequest where TViewModel : IMvxViewModel
    {
        public MvxViewModelRequest(IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
            : base(typeof(TViewModel), parameterBundle, presentationBundle)
        {
        }

        public static MvxViewModelRequest GetDefaultRequest()
        {
            return new MvxViewModelRequest<TViewModel>();
        }
    }

    /// <summary>A request carrying a view model that already exists (navigation hands these to the presenter).</summary>
    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance) : base(viewModelInstance.GetType())
        {
            ViewModelInstance = viewModelInstance;
        }

        public IMvxViewModel ViewModelInstance { get; set; }
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
    }

    /// <summary>
    /// Builds the view model of a request made by a view: constructed through the IoC, then Prepare,
    /// InitFromBundle with the request's parameter values, and Initialize started (kept in InitializeTask).
    /// An instance request returns its instance unchanged.
    /// </summary>
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        /// <summary>
        /// This stub ignores savedState and navigationArgs, while MvvmCross reloads the view
        /// model's state from a non-null savedState.
        /// </summary>
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            if (request is MvxViewModelInstanceRequest instanceRequest)
            {
                return instanceRequest.ViewModelInstance;
            }
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            viewModel.Prepare();
            (viewModel as MvxViewModel)?.CallInitFromBundle(new MvxBundle(request.ParameterValues));
            viewModel.InitializeTask = viewModel.Initialize();
            return viewModel;
        }
    }
}

namespace MvvmCross.Core.Parse.StringDictionary
{
    using MvvmCross.ViewModels;

    /// <summary>Writes a request (type and values; never a view model instance) as text and reads it back.</summary>
    public class MvxViewModelRequestCustomTextSerializer
    {
        public string SerializeObject(object toSerialise)
        {
            var request = (MvxViewModelRequest)toSerialise;
            return JsonConvert.SerializeObject(new Text
            {
                Type = request.ViewModelType?.AssemblyQualifiedName,
                Parameters = request.ParameterValues,
                Presentation = request.PresentationValues
            });
        }

        public T DeserializeObject<T>(string inputText)
        {
            var text = JsonConvert.DeserializeObject<Text>(inputText);
            object request = new MvxViewModelRequest
            {
                ViewModelType = text.Type == null ? null : Type.GetType(text.Type, true),
                ParameterValues = text.Parameters,
                PresentationValues = text.Presentation
            };
            return (T)request;
        }

        private class Text
        {
            public string Type { get; set; }
            public IDictionary<string, string> Parameters { get; set; }
            public IDictionary<string, string> Presentation { get; set; }
        }
    }
}
