/*
 * Builds a list-cell template that stacks six labels showing an event's start day, start date,
 * start year, name, status and type.
 */
using System;
using System.Collections.Generic;

using Renvevik.App.Core.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages
{
	public partial class DashboardPage : ContentPage
	{
		private List<(EventViewModel, bool)> events = null;
		private Dictionary<int, List<EventViewModel>> eventsByDay = null;
		private Dictionary<int, List<(EventViewModel, bool)>> eventsByMonth = null;
		private Dictionary<int, List<EventViewModel>> eventsByYear = null;

		private static DataTemplate CreateEventTemplate()
		{
			// The factory runs once for each cell it creates, so cells never share label
			// instances.
			return new DataTemplate(() =>
			{
				var dayLabel = new Label();
				// The dotted path shows only the day of the month, e.g. 14.
				dayLabel.SetBinding(Label.TextProperty, "StartDate.Day");

				var dateLabel = new Label();
				// With no converter or format, the whole StartDate appears in its default string
				// form.
				dateLabel.SetBinding(Label.TextProperty, nameof(EventViewModel.StartDate));

				var yearLabel = new Label();
				yearLabel.SetBinding(Label.TextProperty, "StartDate.Year");

				var nameLabel = new Label();
				nameLabel.SetBinding(Label.TextProperty, nameof(EventViewModel.Name));

				var statusLabel = new Label();
				statusLabel.SetBinding(Label.TextProperty, nameof(EventViewModel.Status));

				var typeLabel = new Label();
				typeLabel.SetBinding(Label.TextProperty, nameof(EventViewModel.Type));

				var layout = new StackLayout
				{
					Children = { dayLabel, dateLabel, yearLabel, nameLabel, statusLabel, typeLabel }
				};
				// "." binds the layout to the cell's item itself, and the label paths resolve
				// against that item.
				layout.SetBinding(BindableObject.BindingContextProperty, ".");

				return new ViewCell { View = layout };
			});
		}
	}
}
