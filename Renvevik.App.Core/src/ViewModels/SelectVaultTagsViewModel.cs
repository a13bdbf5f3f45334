/*
 * Lets the user pick tags from those already used on the current artist's resources, filter them
 * by text and add new ones. Prepare receives tags that start out selected, Initialize merges them
 * with the tags of every resource the user may access, and FilterTags rebuilds the bound Tags list
 * from _AllTags after each change. Each TagViewModel calls back into SelectedCommand to toggle
 * itself, and DoneCommand publishes the selected texts through the resource service and closes the
 * screen.
 */
using System;
using MvvmCross.ViewModels;
using System.Windows.Input;
using MvvmCross.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Linq;
using Renvevik.App.Core.Services;
using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.ViewModels
{
    public class SelectVaultTagsViewModel : BaseViewModel<List<string>>
    {
        protected IResourceService _ResourceService;
        private string _FilterText;
        /// <summary>
        /// Master list that every filter, toggle and publish works from; Tags only ever holds a
        /// filtered, sorted copy of it.
        /// </summary>
        private IList<TagViewModel> _AllTags;
        private ObservableCollection<TagViewModel> _Tags;
        private bool _MatchesFound;

        public SelectVaultTagsViewModel(IResourceService resourceService) : base()
        {
            _ResourceService = resourceService;
        }

        public string FilterText
        {
            get => _FilterText;
            set
            {
                SetProperty(ref _FilterText, value);
                FilterTags();
            }
        }

        public ObservableCollection<TagViewModel> Tags
        {
            get => _Tags;
            set => SetProperty(ref _Tags, value);
        }

        public bool MatchesFound
        {
            get => _MatchesFound;
            set => SetProperty(ref _MatchesFound, value);
        }

        public override void Prepare(List<string> tags)
        {
            // A null or empty list leaves _AllTags unset, so Initialize builds it from scratch.
            if (tags != null && tags.Count > 0)
            {
                _AllTags = tags.Select(t => new TagViewModel(SelectedCommand, t, true)).ToList();
            }
        }

        public async override Task Initialize()
        {
            await base.Initialize();

            var user = Models.UserProfile.Instance.User;

            var tags = user.CurrentArtist.Resources.Where(r => _ResourceService.CanAccessResource(r, user.ID)).SelectMany(r => r.Tags).Distinct().OrderBy(r => r);

            if (_AllTags == null || _AllTags.Count == 0)
            {
                _AllTags = tags.Select(t => new TagViewModel(SelectedCommand, t, false)).ToList();
            }
            else
            {
                // Union puts the preselected tags first, and Distinct keyed on Text keeps the
                // first of each, so a preselected "rock" survives while the unselected "rock" from
                // the resources is dropped.
                _AllTags = _AllTags.Union(tags.Select(t => new TagViewModel(SelectedCommand, t, false))).Distinct(new TagViewModel()).ToList();
            }

            FilterTags();
        }

        private void FilterTags()
        {
            IEnumerable<TagViewModel> allTags = null;
            if (string.IsNullOrWhiteSpace(_FilterText))
            {
                allTags = _AllTags;
                MatchesFound = true;
            }
            else
            {
                // Matching ignores case and trims the filter, so "  Ro " matches both "Rock" and
                // "Retro".
                allTags = _AllTags.Where(t => t.Text.ToLower().Contains(FilterText.ToLower().Trim()));
                MatchesFound = allTags.Any();
            }
            // Selected tags sort first, then alphabetically: a selected "pop" with unselected
            // "jazz" and "blues" gives pop, blues, jazz.
            allTags = allTags.OrderByDescending(t => t.Selected).ThenBy(t => t.Text);

            Tags = new ObservableCollection<TagViewModel>(allTags);
        }

        public ICommand DoneCommand => new MvxCommand(() =>
                                                    {
                                                        _ResourceService.PublishTagsUpdate(_AllTags.Where(t => t.Selected).Select(t => t.Text).ToList());
                                                        NavigationService.Close(this);
                                                    });

        public MvxCommand<TagViewModel> SelectedCommand => new MvxCommand<TagViewModel>(
                                                    tag =>
                                                    {
                                                        // Looks the tag up by Text in _AllTags rather than
                                                        // using the passed instance, so the toggle lands on
                                                        // the master entry.
                                                        var newTag = _AllTags.First(t=>t.Text == tag.Text);
                                                        newTag.Selected = !newTag.Selected;
                                                        FilterTags();
                                                    });

        public ICommand AddTagCommand => new MvxCommand(
                                                    () =>
                                                    {
                                                        _AllTags.Add(new TagViewModel(SelectedCommand, FilterText, true));
                                                        // Clears the backing field directly, then refilters
                                                        // so the full list shows, with the new tag among the
                                                        // selected ones at the top.
                                                        _FilterText = string.Empty;
                                                        FilterTags();
                                                    });
    }
}
