/*
 * Lets the user choose CSV, Excel or PDF as the finance export format. Each button sends its
 * format to SetFormatCommand. The view repaints all three buttons whenever the view model reports
 * a change to Format. A button counts as selected when its text, ignoring case, equals the
 * format's enum name, so the labels must spell those names. Until the first Format change, the
 * buttons keep the look the layout gives them.
 */
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.ViewModels;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using Splat;
using Color = System.Drawing.Color;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Export Finances")]
    public class ExportFinanceView : MvxActivity
    {
      private ExportFinanceViewModel ExportFinanceViewModel;

      protected override void OnCreate(Bundle savedInstanceState)
      {
        base.OnCreate(savedInstanceState);
        SetContentView(Resource.Layout.view_export_finance);

        var mainLayout = FindViewById<RelativeLayout>(Resource.Id.mainLayout);
        Utility.AddDismissKeyboardEvent(mainLayout, this);

        var btnCSV = FindViewById<StyledButton>(Resource.Id.btnCSV);
        // These handlers read the ExportFinanceViewModel field only when clicked. It is assigned a
        // few lines below, before any click can happen.
        btnCSV.Click += (sender, e) => { ExportFinanceViewModel.SetFormatCommand.Execute(ExportFormat.CSV); };

        var btnExcel = FindViewById<StyledButton>(Resource.Id.btnExcel);
        btnExcel.Click += (sender, e) => { ExportFinanceViewModel.SetFormatCommand.Execute(ExportFormat.Excel); };

        var btnPDF = FindViewById<StyledButton>(Resource.Id.btnPDF);
        btnPDF.Click += (sender, e) => { ExportFinanceViewModel.SetFormatCommand.Execute(ExportFormat.PDF); };

        ExportFinanceViewModel = ViewModel as ExportFinanceViewModel;
        ExportFinanceViewModel.PropertyChanged += (sender, e) =>
        {
          if (e.PropertyName == nameof(ExportFinanceViewModel.Format))
          {
            SetFormatBackgrounds(new StyledButton[] { btnCSV, btnExcel, btnPDF});
          }
        };
      }

      private void SetFormatBackgrounds(StyledButton[] buttons)
      {
        var selectedFormat = ExportFinanceViewModel.Format;

        foreach (var button in buttons)
        {
          // For example, with Format set to Excel, "EXCEL" matches a button labelled "Excel". The
          // other two buttons are drawn unselected, and a null Format leaves all three unselected.
          if (selectedFormat != null &&
                selectedFormat.ToString().ToUpper() == button.Text.ToUpper())
          {
            SetFormatBackgroundSelected(button);
          }
          else
          {
            SetFormatBackgroundUnselected(button);
          }
        }
      }

      private void SetFormatBackgroundSelected(StyledButton button)
      {
        // The selected button gets the darker fill (24,26,35) and a checkmark on its right end.
        Utility.SetBackground(button, new ColorDrawable(Color.FromArgb(24, 26, 35).ToNative()));
        Drawable checkmarkDrawable = ContextCompat.GetDrawable(this, Resource.Drawable.icon_checkmark);
        button.SetCompoundDrawablesWithIntrinsicBounds(null, null, checkmarkDrawable, null);
      }

      private void SetFormatBackgroundUnselected(StyledButton button)
      {
        Utility.SetBackground(button, new ColorDrawable(Color.FromArgb(41, 42, 55).ToNative()));
        // Passing null for all four drawables removes any checkmark left from an earlier
        // selection.
        button.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
      }
    }
}
