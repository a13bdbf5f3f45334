/*
 * Wraps one note of an event for display and deletion, turning the note's user ID into a member
 * name from the current artist's members. Deleting is split in two: this view model asks the user
 * to confirm, then hands itself to a command supplied by whoever created it, which does the actual
 * removal.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Renvevik.App.Core.ViewModels
{
    public class EventNoteViewModel : BaseViewModel
    {
        private EventNote _Note;

        public string EventID { get; set; }
        public string EventClientID { get; set; }

        public string MemberName
        {
            get
            {
                // Looks up the author among the current artist's members on every read, so Note
                // must be set before this is bound. No match gives "Deleted user".
                Member member = UserProfile.Instance.User.CurrentArtist.Members.FirstOrDefault(m => m.ID == Note.UserID);
                return member?.ToString() ?? "Deleted user";
            }
        }

        public EventNote Note
        {
            get { return _Note; }
            set
            {
                SetProperty(ref _Note, value);
            }
        }

        #region -- Commands --

        private ICommand _DeleteNoteCommand { get; set; }

        public EventNoteViewModel(string eventID, string eventClientID, EventNote note, ICommand deleteNoteCommand)
        {
            EventID = eventID;
            EventClientID = eventClientID;
            Note = note;
            _DeleteNoteCommand = deleteNoteCommand;
        }

        public ICommand DeleteNoteCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    var confirmation = await UserDialogs.ConfirmAsync(new ConfirmConfig
                    {
                        Title = "Delete Note?",
                        OkText = "Yes"
                    });

                    if (confirmation)
                    {
                        // Passes this view model as the parameter so the owner can tell which note
                        // to remove. A null injected command makes a confirmed delete do nothing.
                        _DeleteNoteCommand?.Execute(this);
                    }
                });
            }
        }

        #endregion
    }
}
