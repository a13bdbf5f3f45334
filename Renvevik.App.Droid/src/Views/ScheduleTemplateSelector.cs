/*
 * Maps each event row to a layout: headers get item_schedule_head and all other rows get
 * item_schedule_event.
 */
using Renvevik.App.Core.ViewModels;
using AndroidX.DrawerLayout.Widget;
using Android.Views;
using Android.OS;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;

namespace Renvevik.App.Droid.Views
{
    public class ScheduleTemplateSelector : MvxTemplateSelector<EventViewModel>
    {
        public ScheduleTemplateSelector() { }

        public override int GetItemLayoutId(int fromViewType)
        {
            return fromViewType;
        }

        /// <summary>
        /// The layout resource id itself serves as the view type, which is why GetItemLayoutId
        /// returns its argument unchanged.
        /// </summary>
        protected override int SelectItemViewType(EventViewModel forItemObject)
        {
            if (forItemObject.ItemType == EventViewModel.enmEventItemType.Header)
            {
                return Resource.Layout.item_schedule_head;
            }
            return Resource.Layout.item_schedule_event;
        }
    }
}
