/*
 * Lists the current artist's tasks, optionally for one project given by navigation. The project
 * identifiers become the defaults for a new task. LoadUserDetails runs on construction and again
 * on every DefaultArtistChangedMessage.
 */
using System;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.NavigationModels;
using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.ViewModels
{
    public class TasksViewModel : BaseViewModel, IMvxViewModel<TasksViewModelNavigation>
    {
        /// <summary>
        /// Kept in a field so the subscription stays alive for the view model's lifetime.
        /// </summary>
        private readonly MvxSubscriptionToken _DefaultArtistChangedToken;

        public string ProjectID { get; set; }
        public string ProjectClientID { get; set; }

        public ICommand ShowAddTaskCommand => new MvxCommand(() => NavigationService.Navigate<AddTaskViewModel, AddTaskViewModelNavigation>(new AddTaskViewModelNavigation { DefaultProjectID = ProjectID, DefaultProjectClientID = ProjectClientID }));

        public TasksViewModel(IMvxMessenger messenger)
        {
            _DefaultArtistChangedToken = messenger.Subscribe<DefaultArtistChangedMessage>(OnDefaultArtistChangedMessage);

            LoadUserDetails();
        }

        /// <summary>
        /// A null parameter clears both project identifiers, so new tasks get no default project.
        /// </summary>
        public void Prepare(TasksViewModelNavigation parameter)
        {
            ProjectID = parameter?.ProjectID;
            ProjectClientID = parameter?.ProjectClientID;
        }

        private void OnDefaultArtistChangedMessage(MvxMessage obj) => LoadUserDetails();
    }
}
