/*
 * An activity that shows the members screen from the view_members layout, bound to a
 * MembersViewModel. Any other behaviour comes from the base view and the layout.
 */
using Acr.UserDialogs;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Android.App;
using Android.Views;
using Google.Android.Material.Tabs;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Droid;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.ViewPager;
using TabLayout = Google.Android.Material.Tabs.TabLayout;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Members View")]
    public class MembersView : BaseView<MembersViewModel>
    {
      protected override void OnCreate(Bundle savedInstanceState)
      {
        base.OnCreate(savedInstanceState);
        SetContentView(Resource.Layout.view_members);
      }
    }
}
