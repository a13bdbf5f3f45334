/*
 * Lets the user pick a task or an event belonging to the current artist to link to a resource.
 * Initialize builds the list from the user's profile and leaves out items already linked to the
 * resource ID. It also sets HaveItems so the view can show the empty message. Picking an item
 * calls SelectAction with it and then closes the dialog through CloseDialog.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Services;
using System.Windows.Input;
using MvvmCross.Commands;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.ViewModels
{
    public class DialogSelectItemViewModel : BaseViewModel
    {
		#region Constructors

		/// <summary>
		/// With this constructor _Type keeps its default of Task, the enum's first member, and
		/// _ResourceID stays null.
		/// </summary>
		public DialogSelectItemViewModel()
        {
        }

        public DialogSelectItemViewModel(ItemSelection.ItemType type, string id)
        {
            _Type = type;
            _ResourceID = id;
        }

		#endregion

		#region Public Properties

		public Action CloseDialog { get; set; }

		#endregion

		#region Public Bindings

		string _ResourceID;
        ItemSelection.ItemType _Type;

        ObservableCollection<ItemSelection> _Items;
        public ObservableCollection<ItemSelection> Items
        {
            get { return _Items; }
            set
            {
                SetProperty(ref _Items, value);
            }
        }

        /// <summary>
        /// Built from the enum name, e.g. Event gives "SELECT EVENT".
        /// </summary>
        public string TitleText
        {
            get => "SELECT " + _Type.ToString().ToUpper();
        }

        public string NoItemsText
        {
            // E.g. Task gives "You have no tasks available for linking".
            get => "You have no " + _Type.ToString().ToLower() + "s available for linking";
        }


        bool _HaveItems;
        public bool HaveItems
        {
            get { return _HaveItems; }
            set
            {
                SetProperty(ref _HaveItems, value);
            }
        }

        public ICommand CloseCommand => new MvxCommand(() => {
            CloseDialog?.Invoke();
        });

        #endregion

        /// <summary>
        /// Needs a signed-in user with a current artist. Tasks are listed newest first and events
        /// by name. Both are built without a delete command.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            User user = UserProfile.Instance.User;

            if (_Type == ItemSelection.ItemType.Task)
            {
                var tasks = user.CurrentArtist.Tasks.Where(t =>
                {
                    return !t.ResourceIDs.Any(r => r == _ResourceID);
                }).OrderByDescending(t => t.CreatedDate).
                                   Select(t => new ItemSelection(t.ID, t.Name, ItemSelection.ItemType.Task, null));

                Items = new ObservableCollection<ItemSelection>(tasks);
            }
            else
            {
                var events = user.CurrentArtist.Events.Where(e =>
                {
                    return !e.ResourceIDs.Any(r => r == _ResourceID);
                }).OrderBy(e => e.Name).
                                 Select(e => new ItemSelection(e.ID, e.Name, ItemSelection.ItemType.Event, null));

                Items = new ObservableCollection<ItemSelection>(events);
            }

            HaveItems = Items.Count > 0;
        }


        public Action<ItemSelection> SelectAction { get; set; }

        /// <summary>
        /// SelectAction runs before the dialog closes, so it still has the dialog open while it
        /// handles the chosen item.
        /// </summary>
        public ICommand ItemSelectedCommand => new MvxCommand<ItemSelection>(item => {
            SelectAction?.Invoke(item);

            CloseCommand.Execute(null);
        });
    }

    /// <summary>
    /// A single entry in the selection list; ToString returns Name, so a plain list view shows the
    /// name.
    /// </summary>
    public class ItemSelection
    {
        public enum ItemType
        {
            Task,
            Event
        }

        public ItemSelection(string id, string name, ItemType type, ICommand deleteCommand)
        {
            ID = id;
            Name = name;
            Type = type;
            _DeleteCommand = deleteCommand;
        }

        public string ID { get; set; }

        public string Name { get; set; }

        public ItemType Type { get; set; }

        ICommand _DeleteCommand;
        /// <summary>
        /// Wraps the command given to the constructor and passes this item as its parameter. A new
        /// wrapper is built on each read.
        /// </summary>
        public ICommand DeleteCommand => new MvxCommand(() => _DeleteCommand.Execute(this));

        public override string ToString()
        {
            return Name;
        }
    }
}
