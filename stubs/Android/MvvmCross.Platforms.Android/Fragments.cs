// Stands in for MvvmCross.Platforms.Android (Android is not on this machine): fragments with view models, the fragment presentation attribute and the caching pager adapter, which adds the current page's fragment.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    public class MvxFragment : Fragment
    {
        public IMvxViewModel ViewModel { get; set; }
    }

    public class MvxDialogFragment : DialogFragment
    {
        public IMvxViewModel ViewModel { get; set; }
    }

    public class MvxDialogFragment<TViewModel> : MvxDialogFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxFragmentPresentationAttribute : Attribute
    {
        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = 0, bool isCacheableFragment = false)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            IsCacheableFragment = isCacheableFragment;
        }

        public Type ActivityHostViewModelType { get; }
        public int FragmentContentId { get; }
        public bool IsCacheableFragment { get; }
        public bool AddToBackStack { get; set; }
    }
}

namespace MvvmCross.Platforms.Android.Views.ViewPager
{
    using AndroidX.ViewPager.Widget;
    using MvvmCross.Platforms.Android.Views.Fragments;

    public class MvxViewPagerFragmentInfo
    {
        public MvxViewPagerFragmentInfo(string title, string tag, Type fragmentType, MvxViewModelRequest request)
        {
            (Title, Tag, FragmentType, Request) = (title, tag, fragmentType, request);
        }

        public string Title { get; }
        public string Tag { get; }
        public Type FragmentType { get; }
        public MvxViewModelRequest Request { get; }
    }

    /// <summary>GetItem builds the page's fragment with its view model (loaded for the request, or the request's instance).</summary>
    public class MvxCachingFragmentStatePagerAdapter : PagerAdapter
    {
        private readonly FragmentManager _FragmentManager;

        public MvxCachingFragmentStatePagerAdapter(Context context, FragmentManager fragmentManager, List<MvxViewPagerFragmentInfo> fragmentsInfo)
        {
            FragmentsInfo = fragmentsInfo;
            _FragmentManager = fragmentManager;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = GetItem(position);
            // Each call adds a new fragment in its own committed transaction. Unlike MvvmCross's
            // caching adapter, no fragment is cached, reused by tag or removed.
            _FragmentManager.BeginTransaction().Add(container.Id, fragment).Commit();
            return fragment;
        }

        public List<MvxViewPagerFragmentInfo> FragmentsInfo { get; }

        public override int Count => FragmentsInfo.Count;

        public override string GetPageTitle(int position) => FragmentsInfo.ElementAt(position).Title;

        public virtual Fragment GetItem(int position, Fragment.SavedState fragmentSavedState = null)
        {
            var info = FragmentsInfo.ElementAt(position);
            var fragment = (Fragment)Activator.CreateInstance(info.FragmentType);
            if (fragment is MvxFragment mvxFragment)
            {
                mvxFragment.ViewModel = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(info.Request, null);
            }
            return fragment;
        }
    }
}

// Imported by the head with nothing used from them.
namespace MvvmCross.Platforms.Android.Views.Base { internal static class Placeholder { } }
namespace MvvmCross.Plugin.Visibility { internal static class Placeholder { } }
namespace MvvmCross.Plugin.Color.Platforms.Android { internal static class Placeholder { } }
