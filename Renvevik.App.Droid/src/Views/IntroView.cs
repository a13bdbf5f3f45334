/*
 * Runs the portrait-only intro screen: a view pager with one slide fragment per slide view model,
 * plus a row of dot indicators under it. The dots are rebuilt from scratch on every page change,
 * with the current page's dot coloured differently. The activity also hooks the view model's
 * pricing action so that it opens a pricing dialog fragment, and it scales down the Lottie logo.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Widget;
using Android.Content.PM;

using MvvmCross.ViewModels;
using AndroidX.ViewPager.Widget;
using Com.Airbnb.Lottie;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.ViewPager;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Droid.Fragments;


namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Intro View", ScreenOrientation = ScreenOrientation.Portrait)]
    public class IntroView : MvxActivity<IntroViewModel>
    {
        LinearLayout dotsLayout;
        /// <summary>
        /// Rebuilt on every call to AddBottomDots, one entry per slide.
        /// </summary>
        TextView[] dots;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.intro_view);

            // The view model only calls this delegate. Showing the dialog needs the activity's
            // SupportFragmentManager, which only the view has.
            ViewModel.ShowPricingCommandAction = (vm) => ShowPricing(vm);

            dotsLayout = FindViewById<LinearLayout>(Resource.Id.layout_dots);

            var fragments = new List<MvxViewPagerFragmentInfo>();

            foreach (IntroViewModel.SlideTextViewModel slideTextViewModel in ViewModel.SlideTextViewModels)
            {
                // Slides are tagged "dot 0", "dot 1" and so on by their position, and the same
                // string serves as both title and fragment tag.
                string tag = $"dot {fragments.Count}";

                fragments.Add(new MvxViewPagerFragmentInfo(
                    tag,
                    tag,
                    typeof(SlideTextView),
                    new MvxViewModelInstanceRequest(slideTextViewModel)));
            }

            var viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);
            var adapter = new MvxViewPagerFragmentAdapter(this, SupportFragmentManager, fragments);
            viewPager.Adapter = adapter;

            // Draws the initial dots for page 0 before any PageSelected event fires.
            AddBottomDots(0);

            viewPager.PageSelected += ViewPager_PageSelected;

            var logo = FindViewById<LottieAnimationView>(Resource.Id.logo);
            logo.Scale = 0.1f;
            logo.SetScaleType(ImageView.ScaleType.CenterCrop);
        }

        private void ViewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            AddBottomDots(e.Position);
        }


        /// <summary>
        /// Clears the layout and adds one TextView per slide, drawn in gray, then recolours only
        /// the current page's dot white. With three slides and currentPage 1, the row reads gray,
        /// white, gray. The Length check avoids indexing when there are no slides; currentPage must
        /// be below the slide count.
        /// </summary>
        private void AddBottomDots(int currentPage)
        {
            dots = new TextView[ViewModel.SlideTextViewModels.Count];

            var colorsActive = Android.Graphics.Color.Gray;
            var colorsInactive = Android.Graphics.Color.White;

            dotsLayout.RemoveAllViews();
            for (int i = 0; i < dots.Length; i++)
            {
                dots[i] = new TextView(this);
                // The dot glyph is an HTML entity, so Html.FromHtml turns it into a single
                // character.
                dots[i].TextFormatted = Html.FromHtml("&#8226;");
                dots[i].SetTextSize(ComplexUnitType.Dip, 25);
                dots[i].SetTextColor(colorsActive);
                // A 10 px right gap separates the dots; the last dot has none, so the row has no
                // trailing space.
                if (i != dots.Length - 1) { dots[i].SetPadding(0, 0, 10, 0); }
                dotsLayout.AddView(dots[i]);
            }
            if (dots.Length > 0)
            {
                dots[currentPage].SetTextColor(colorsInactive);
            }
        }

        private void ShowPricing(DialogPricingViewModel dialogPricingViewModel)
        {
            var dialogPricingFragment = new DialogPricingView { ViewModel = dialogPricingViewModel };
            // A null tag is passed, so the dialog cannot later be found by tag.
            dialogPricingFragment.Show(this.SupportFragmentManager, null);
        }
    }
}
