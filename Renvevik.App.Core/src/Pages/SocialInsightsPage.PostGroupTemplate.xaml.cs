/*
 * Builds the per-group item template for social posts: a title, a start date, and then either the
 * group's posts under a reach heading or a no-posts message with an add-post button. The group's
 * NoPosts flag decides which of the two sections is visible.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Renvevik.App.Core.ViewModels;

namespace Renvevik.App.Core.Pages {
	public partial class SocialInsightsPage : ContentPage {

		DataTemplate CreatePostGroupTemplate ()
		{
			// The factory runs for each created item, so every group gets its own controls, and
			// the bindings resolve against that group.
			return new DataTemplate (() => {
				var titleLabel = new Label ();
				titleLabel.SetBinding (Label.TextProperty, nameof (SocialPostGroup.Title));

				var startDateLabel = new Label ();
				startDateLabel.SetBinding (Label.TextProperty, nameof (SocialPostGroup.StartDateText));

				var reachLabel = new Label ();
				reachLabel.SetBinding (Label.TextProperty, nameof (SocialPostGroup.ReachTitle));

				var postsLayout = new StackLayout ();
				postsLayout.SetBinding (BindableLayout.ItemsSourceProperty, nameof (SocialPostGroup.Items));

				var postsSection = new StackLayout {
					Children = { reachLabel, postsLayout }
				};
				// Hides the posts section when NoPosts is true; otherwise IsVisible keeps its
				// default of true.
				postsSection.Triggers.Add (new DataTrigger (typeof (StackLayout)) {
					Binding = new Binding (nameof (SocialPostGroup.NoPosts)),
					Value = true,
					Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
				});

				var noPostsLabel = new Label ();
				noPostsLabel.SetBinding (Label.TextProperty, nameof (SocialPostGroup.NoPostsMessage));

				var addPostButton = new Button ();
				addPostButton.SetBinding (Button.TextProperty, nameof (SocialPostGroup.AddPostMessage));
				addPostButton.SetBinding (Button.CommandProperty, nameof (SocialPostGroup.AddPostCommand));
				addPostButton.SetBinding (VisualElement.IsVisibleProperty, nameof (SocialPostGroup.NoPosts));

				var noPostsSection = new StackLayout {
					Children = { noPostsLabel, addPostButton }
				};
				// Bound directly, so this section shows only when NoPosts is true, the reverse of
				// the posts section.
				noPostsSection.SetBinding (VisualElement.IsVisibleProperty, nameof (SocialPostGroup.NoPosts));

				return new StackLayout {
					Children = {
						titleLabel,
						startDateLabel,
						postsSection,
						noPostsSection
					}
				};
			});
		}
	}
}
