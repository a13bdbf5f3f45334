/*
 * A caching pager adapter that builds the tab header views and supplies each page. Pages whose
 * type derives from Xamarin.Forms ContentPage are built by the registered IFormsViewPresenter and
 * wrapped in a FormsFragment. All other pages come from the base caching adapter. GetTabViewImage
 * reads each tab's icons from a HomeTabFragment serialized as JSON under the "TabFragment"
 * presentation value, so every tab request must carry that value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using MvvmCross;
using ContentPage = Xamarin.Forms.ContentPage;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json;

namespace Renvevik.App.Droid.Views
{
  public class MvxViewPagerFragmentAdapter : MvxCachingFragmentStatePagerAdapter
  {
    private readonly Context _context;
    private Dictionary<Type, IMvxViewModel> _cachedFormsViewModels;
    private IFormsViewPresenter _formsViewPresenter;

    public MvxViewPagerFragmentAdapter(Context context, FragmentManager fragmentManager, List<MvxViewPagerFragmentInfo> fragments) : base(context, fragmentManager, fragments)
    {
      _context = context;
      _cachedFormsViewModels = new Dictionary<Type, IMvxViewModel>();
      // The presenter is resolved once, when the adapter is built, so it must already be
      // registered with the IoC container.
      _formsViewPresenter = Mvx.IoCProvider.Resolve<IFormsViewPresenter>();
    }

    public View GetTabViewImage(int position, int selectedPosition)
    {
      var tabView = LayoutInflater.From(_context).Inflate(Resource.Layout.tab_icon, null);
      var fragmentInfo = FragmentsInfo.ElementAt(position);

      tabView.FindViewById<TextView>(Resource.Id.titleTextView).Text = fragmentInfo.Title.ToUpper();

      var iconView = tabView.FindViewById<ImageView>(Resource.Id.iconImageView);
      var tabFragment = JsonConvert.DeserializeObject<HomeTabFragment>(fragmentInfo.Request.PresentationValues["TabFragment"]);
      // For example, drawing tab 2 while tab 2 is selected uses TabIconSelected. Every other tab
      // uses TabIconUnselected.
      var resId = position == selectedPosition ? tabFragment.TabIconSelected : tabFragment.TabIconUnselected;
      iconView.SetImageResource(resId);

      return tabView;
    }

    public View GetTabView(int position, int selectedPosition, Android.Content.Res.ColorStateList colors = null)
    {
      var tabView = LayoutInflater.From(_context).Inflate(Resource.Layout.tab_title, null);
      var fragmentInfo = FragmentsInfo.ElementAt(position);

      var textView = tabView.FindViewById<TextView>(Resource.Id.titleTextView);
      textView.Text = fragmentInfo.Title.ToUpper();

      // The optional colour list is applied first, and the selected tab's white bold text is set
      // after it, so the selected tab is always white.
      if (colors != null)
      {
        textView.SetTextColor(colors);
      }

      if (position == selectedPosition)
      {
        textView.SetTypeface(textView.Typeface, TypefaceStyle.Bold);
        textView.SetTextColor(Color.White);
      }

      return tabView;
    }

    public override AndroidX.Fragment.App.Fragment GetItem(int position, AndroidX.Fragment.App.Fragment.SavedState fragmentSavedState = null)
    {
      var fragmentInfo = FragmentsInfo.ElementAt(position);

      // Xamarin.Forms pages skip the fragment state passed in, because a new FormsFragment is
      // built each time.
      if (fragmentInfo.FragmentType.IsSubclassOf(typeof(ContentPage)))
      {
        var (fragment, viewModel) = _formsViewPresenter.GetFormsFragment(fragmentInfo.Request);
        return new FormsFragment(fragment, viewModel);
      }

      return base.GetItem(position, fragmentSavedState);
    }
  }
}
