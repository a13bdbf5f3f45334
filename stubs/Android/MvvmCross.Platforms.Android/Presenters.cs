// Stands in for MvvmCross.Platforms.Android (Android is not on this machine): the view presenter, which finds the view of a request and starts it as an activity (the host receives the intent).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MvvmCross.Core.Parse.StringDictionary;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Presenters
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    /// <summary>
    /// The view of XViewModel is the activity in the view assemblies that derives from MvxActivity&lt;XViewModel&gt;
    /// or is named XView; with none there, the intent names XView only. The intent carries the request
    /// ("MvxLaunchData") and, for a request with a view model instance, that instance ("MvxSubViewModelKey").
    /// </summary>
    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        private const string LaunchDataKey = "MvxLaunchData";
        private const string InstanceKey = "MvxSubViewModelKey";
        private static readonly Dictionary<int, IMvxViewModel> _Instances = new Dictionary<int, IMvxViewModel>();
        private static int _LastKey;
        private readonly Type[] _ViewTypes;

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            _ViewTypes = androidViewAssemblies.SelectMany(a => a.GetTypes()).Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract).ToArray();
        }

        protected Activity CurrentActivity => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            var intent = CreateIntentForRequest(request);
            ((Context)CurrentActivity ?? Application.Context).StartActivity(intent);
            return Task.FromResult(true);
        }

        /// <summary>Finishes the current activity when it shows this view model.</summary>
        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            var activity = CurrentActivity as Views.MvxActivity;
            if (activity?.ViewModel != viewModel)
            {
                return Task.FromResult(false);
            }
            activity.Finish();
            return Task.FromResult(true);
        }

        protected Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var viewName = request.ViewModelType.Name.EndsWith("ViewModel") ? request.ViewModelType.Name.Substring(0, request.ViewModelType.Name.Length - "Model".Length) : request.ViewModelType.Name + "View";
            var viewType = _ViewTypes.FirstOrDefault(t => ViewModelTypeOf(t) == request.ViewModelType) ?? _ViewTypes.FirstOrDefault(t => t.Name == viewName);
            var intent = viewType != null ? new Intent(CurrentActivity, viewType) : new Intent().SetClassName(CurrentActivity, viewName);
            intent.PutExtra(LaunchDataKey, new MvxViewModelRequestCustomTextSerializer().SerializeObject(request));
            if (request is MvxViewModelInstanceRequest instanceRequest)
            {
                lock (_Instances)
                {
                    _Instances[++_LastKey] = instanceRequest.ViewModelInstance;
                    intent.PutExtra(InstanceKey, _LastKey);
                }
            }
            return intent;
        }

        /// <summary>The view model an activity's intent asks for: the instance it carries, else one loaded for its request.</summary>
        internal static IMvxViewModel LoadViewModel(Intent intent)
        {
            if (intent?.Extras?.Get(InstanceKey) is int key)
            {
                lock (_Instances)
                {
                    if (_Instances.Remove(key, out var viewModel))
                    {
                        return viewModel;
                    }
                }
            }
            var launchData = intent?.GetStringExtra(LaunchDataKey);
            if (launchData == null)
            {
                return null;
            }
            var request = new MvxViewModelRequestCustomTextSerializer().DeserializeObject<MvxViewModelRequest>(launchData);
            return Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
        }

        private static Type ViewModelTypeOf(Type viewType)
        {
            for (var t = viewType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Views.MvxActivity<>))
                {
                    return t.GetGenericArguments()[0];
                }
            }
            return null;
        }
    }
}
