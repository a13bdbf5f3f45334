/*
 * Dialog model for entering a six-character invitation code, either one character per field or by
 * pasting the whole code into a prompt. Every field setter checks the joined code. As soon as it
 * is six characters long, the code is submitted in upper case through SubmittedAction and the
 * dialog closes via CloseDialog. Pasting splits the prompt text across the fields, which sets off
 * the same automatic submit.
 */
using System;
using System.Windows.Input;
using MvvmCross.Commands;
using Acr.UserDialogs;

namespace Renvevik.App.Core.ViewModels
{
    public class DialogInvitationCodeViewModel : BaseViewModel
    {
        public Action CloseDialog { get; set; }
        /// <summary>
        /// Internal, so only code in the same assembly can attach the handler that receives the
        /// submitted code.
        /// </summary>
        internal Action<string> SubmittedAction { get; set; }

        private string _InvitationCode1;
        private string _InvitationCode2;
        private string _InvitationCode3;
        private string _InvitationCode4;
        private string _InvitationCode5;
        private string _InvitationCode6;
        public string InvitationCode1
        {
            get { return _InvitationCode1; }
            set
            {
                SetProperty(ref _InvitationCode1, value);
                CheckOkToSubmit();
            }
        }
        public string InvitationCode2
        {
            get { return _InvitationCode2; }
            set
            {
                SetProperty(ref _InvitationCode2, value);
                CheckOkToSubmit();
            }
        }
        public string InvitationCode3
        {
            get { return _InvitationCode3; }
            set
            {
                SetProperty(ref _InvitationCode3, value);
                CheckOkToSubmit();
            }
        }
        public string InvitationCode4
        {
            get { return _InvitationCode4; }
            set
            {
                SetProperty(ref _InvitationCode4, value);
                CheckOkToSubmit();
            }
        }
        public string InvitationCode5
        {
            get { return _InvitationCode5; }
            set
            {
                SetProperty(ref _InvitationCode5, value);
                CheckOkToSubmit();
            }
        }
        public string InvitationCode6
        {
            get { return _InvitationCode6; }
            set
            {
                SetProperty(ref _InvitationCode6, value);
                CheckOkToSubmit();
            }
        }

        private string InvitationCode
        {
            // Concatenation treats unset fields as empty, so a length of 6 is reached only once
            // the fields together hold six characters, for example six single-character fields.
            get { return InvitationCode1 + InvitationCode2 + InvitationCode3 + InvitationCode4 + InvitationCode5 + InvitationCode6; }
        }

        public ICommand CloseCommand
        {
            get
            {
                return new MvxCommand(() => {
                    CloseDialog?.Invoke();
                });
            }
        }

        public ICommand SubmitCommand
        {
            get
            {
                return new MvxCommand(() => {
                    SubmittedAction?.Invoke(InvitationCode.ToUpper());
                    CloseCommand.Execute(null);
                });
            }
        }

        private void CheckOkToSubmit()
        {
            // No separate submit step is needed: the sixth character triggers SubmitCommand
            // immediately, from inside the setter that supplied it.
            if (InvitationCode.Length == 6)
            {
                SubmitCommand.Execute(null);
            }
        }

        public ICommand PasteCodeCommand
        {
            get
            {
                return new MvxAsyncCommand(async () => {
                    var promptResult = await UserDialogs.PromptAsync(new PromptConfig
                    {
                        InputType = InputType.Name,
                        Title = "Invitation Code",
                        OkText = "Submit"
                    });
                    ProcessCode(promptResult);
                });
            }
        }

        private void ProcessCode(PromptResult promptResult)
        {
            // A cancelled prompt leaves the fields unchanged.
            if (promptResult.Ok)
            {
                // Only the first six characters are used, one per field in order, and any further
                // characters are ignored. Starting from empty fields, "ab12cd" fills the fields
                // with a, b, 1, 2, c and d, and setting the sixth submits "AB12CD". A shorter
                // paste fills only the leading fields and leaves the rest as they were.
                string strCode = promptResult.Text;
                if (strCode.Length > 0)
                {
                    InvitationCode1 = strCode.Substring(0, 1);
                }
                if (strCode.Length > 1)
                {
                    InvitationCode2 = strCode.Substring(1, 1);
                }
                if (strCode.Length > 2)
                {
                    InvitationCode3 = strCode.Substring(2, 1);
                }
                if (strCode.Length > 3)
                {
                    InvitationCode4 = strCode.Substring(3, 1);
                }
                if (strCode.Length > 4)
                {
                    InvitationCode5 = strCode.Substring(4, 1);
                }
                if (strCode.Length > 5)
                {
                    InvitationCode6 = strCode.Substring(5, 1);
                }
            }
        }
    }
}
