/*
 * Drives the app's vault screens through their view-model commands and then checks the outcome
 * twice: in the artist tree held by ApiServer.Store, and in UserProfile.Instance's current artist.
 * Helpers write tiny files with real format headers and point static hooks on the dialog, media,
 * file-picker, recorder and speech types at them, clearing those hooks in finally blocks so later
 * tests don't see them. Items are found by name with First, FirstOrDefault or Single, so each test
 * takes its names from Unique. Server copies are read only after Synced or Until has been awaited.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Renvevik.Api;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.ViewModels;
using Xunit;
using static Renvevik.Tests.AppFixture;

namespace Renvevik.Tests
{
    /// <summary>The vault (J46–J55): notes, photos, recordings and PDFs added, edited, linked, viewed, filtered and deleted.</summary>
    [Collection("App")]
    public class VaultJobsTests
    {
        /// <summary>
        /// Handed in by xUnit through the constructor; every helper opens screens and takes the
        /// next shown view model through it.
        /// </summary>
        private readonly AppFixture _App;

        public VaultJobsTests(AppFixture app)
        {
            _App = app;
        }

        /// <summary>The resource named so in stubs/Api's copy of the current artist, or null.</summary>
        private static JObject Stored(string name) =>
            ApiServer.Store.GetArtistTree(UserProfile.Instance.User.CurrentArtist.ID)["Resources"].OfType<JObject>().FirstOrDefault(r => (string)r["Name"] == name);

        [Fact]
        public async Task J46_AddsADictatedNoteWithTags()
        {
            await _App.Subscribed();
            // Stored matches by name with FirstOrDefault, so a name repeated from an earlier test
            // could return that older item.
            var name = Unique("Lyrics");
            await AppFixture.Tap((await _App.Open<VaultViewModel>()).WriteNoteCommand);
            var note = _App.Next<AddVaultItemNoteViewModel>();
            // Spoken is static. It is set only around the start of dictation and reset in finally,
            // so a failing Tap can't leave the recognizer answering later tests.
            Android.Speech.SpeechRecognizer.Spoken = () => "la la la";
            try
            {
                await AppFixture.Tap(note.StartDictateCommand);
            }
            finally
            {
                Android.Speech.SpeechRecognizer.Spoken = null;
            }
            // The text asserted below is the phrase plus Environment.NewLine, so the dictated
            // words are stored with a trailing line break.
            await AppFixture.Tap(note.StopDictateCommand);
            await AppFixture.Tap(note.ProceedCommand);
            await AppFixture.Tap(note.AddTagsCommand);
            var tags = _App.Next<SelectVaultTagsViewModel>();
            // Each tag is typed into FilterText and then added. The order draft, song is the order
            // the stored Tags are expected in.
            foreach (var tag in new[] { "draft", "song" })
            {
                tags.FilterText = tag;
                await AppFixture.Tap(tags.AddTagCommand);
            }
            await AppFixture.Tap(tags.DoneCommand);
            (note.Name, note.Private) = (name, true);
            // Name and Private are set after the tags step and before Complete. Private = true is
            // checked below as Visibility "Private".
            await AppFixture.Tap(note.CompleteCommand);
            _App.Next<VaultViewModel>();
            // Awaited before Stored because Stored reads ApiServer.Store directly, not the app's
            // copy.
            await AppFixture.Synced();
            var stored = Stored(name);
            Assert.Equal("la la la" + Environment.NewLine, (string)stored["Text"]);
            Assert.Equal(new[] { "draft", "song" }, stored["Tags"].Select(t => (string)t));
            Assert.Equal("Private", (string)stored["Visibility"]);
        }

        /// <summary>A tiny file of the test's own: a PNG header, a WAV header or a PDF header and a few bytes.</summary>
        private (string Path, byte[] Bytes) TestFile(string extension)
        {
            // Only ".png" and ".wav" get their own header; any other extension gets the "%PDF-1.4"
            // header.
            var head = extension switch { ".png" => new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, ".wav" => "RIFF"u8.ToArray(), _ => "%PDF-1.4"u8.ToArray() };
            // The 16 bytes of a new Guid follow the header, so each file's content differs and the
            // byte checks in J54 can't match an older upload. A ".png" file is 8 + 16 = 24 bytes
            // and a ".wav" file is 4 + 16 = 20.
            var bytes = head.Concat(Guid.NewGuid().ToByteArray()).ToArray();
            // Format "N" gives 32 hex digits with no hyphens. The first 6 of them plus the
            // extension name the file inside the fixture's DataFolder.
            var path = Path.Combine(_App.DataFolder, Guid.NewGuid().ToString("N").Substring(0, 6) + extension);
            System.IO.File.WriteAllBytes(path, bytes);
            // The path feeds the plugin hooks, and the bytes are what callers compare against
            // later.
            return (path, bytes);
        }

        /// <summary>Adds a vault item of the given kind from the vault's menu, as J47–J49 do, and returns the bytes sent.</summary>
        private async Task<byte[]> AddFile(string kind, string name)
        {
            // The try/finally resets the hooks even when a step inside AddFileWithHooks throws or
            // an expected view never comes.
            try
            {
                return await AddFileWithHooks(kind, name);
            }
            finally
            {
                // All four hooks are cleared whatever the kind, since each branch sets a different
                // one.
                Acr.UserDialogs.AbstractUserDialogs.Answer = null;
                (Plugin.Media.CrossMedia.PhotoPath, Plugin.FilePicker.CrossFilePicker.PickedPath, Plugin.AudioRecorder.AudioRecorderService.RecordedFilePath) = (null, null, null);
            }
        }

        private async Task<byte[]> AddFileWithHooks(string kind, string name)
        {
            var vault = await _App.Open<VaultViewModel>();
            AddVaultItemViewModel added;
            (string Path, byte[] Bytes) file;
            // "photo" and "audio" have their own branches; any other kind, such as "pdf", goes
            // through the file picker.
            if (kind == "photo")
            {
                file = TestFile(".png");
                // The lambda reads file.Path when the media hook is invoked; file is assigned just
                // above.
                Plugin.Media.CrossMedia.PhotoPath = () => file.Path;
                // Any dialog config is answered with "Choose a Picture".
                Acr.UserDialogs.AbstractUserDialogs.Answer = config => "Choose a Picture";
                await AppFixture.Tap(vault.AddPhotoCommand);
                added = _App.Next<AddVaultItemPhotoViewModel>();
            }
            else if (kind == "audio")
            {
                file = TestFile(".wav");
                Plugin.AudioRecorder.AudioRecorderService.RecordedFilePath = () => file.Path;
                await AppFixture.Tap(vault.RecordAudioCommand);
                var recorder = _App.Next<DialogAddVaultItemAudioViewModel>();
                // The recorder button is tapped twice, first to start and then to stop. Only after
                // that is the audio details view expected.
                await AppFixture.Tap(recorder.ToggleRecordCommand);
                await AppFixture.Tap(recorder.ToggleRecordCommand);
                added = _App.Next<AddVaultItemAudioViewModel>();
            }
            else
            {
                file = TestFile(".pdf");
                await AppFixture.Tap(vault.AttachFileCommand);
                var picker = _App.Next<AddVaultItemFileViewModel>();
                // For files the picker hook is set after the picker view opens and before Browse.
                // The picker view model itself is the item that gets completed.
                Plugin.FilePicker.CrossFilePicker.PickedPath = () => file.Path;
                await AppFixture.Tap(picker.BrowseFileCommand);
                await AppFixture.Tap(picker.ProceedCommand);
                added = picker;
            }
            // The name is set last on whichever view model the branch produced, then Complete is
            // tapped. The returned bytes are the ones written locally.
            added.Name = name;
            await AppFixture.Tap(added.CompleteCommand);
            _App.Next<VaultViewModel>();
            return file.Bytes;
        }

        [Theory]
        [InlineData("photo", "Image")]
        [InlineData("audio", "Audio")]
        [InlineData("pdf", "PDF")]
        public async Task J47_J48_J49_AddsAPhotoARecordingAndAPdf(string kind, string fileType)
        {
            await _App.Subscribed();
            var name = Unique(kind);
            await AddFile(kind, name);
            var stored = Stored(name);
            Assert.Equal(fileType, (string)stored["FileType"]);
            // The ID from the server copy must also appear in the app's own Resources, so both
            // sides hold the same item.
            Assert.Contains(UserProfile.Instance.User.CurrentArtist.Resources, r => r.ID == (string)stored["ID"]);
        }

        /// <summary>
        /// The vault is opened again for each lookup. First throws if no item has that name.
        /// </summary>
        private async Task<VaultItemViewModel> Item(string name) => (await _App.Open<VaultViewModel>()).Items.First(i => i.Name == name);

        /// <summary>A task or an event added through the app (queued) and synced; returns its server ID.</summary>
        private async Task<string> AddTaskOrEvent(bool task, string name)
        {
            // A task is due tomorrow and assigned to the first member. An event gets the first
            // type and status, location "Hall", and starts tomorrow at 20:00.
            var dashboard = await _App.Open<DashboardViewModel>();
            if (task)
            {
                await AppFixture.Tap(dashboard.AddTaskCommand);
                var add = _App.Next<AddTaskViewModel>();
                (add.Name, add.DueDate, add.AssignTo) = (name, DateTime.Today.AddDays(1), add.Members.First());
                await AppFixture.Tap(add.AddCommand);
            }
            else
            {
                await AppFixture.Tap(dashboard.AddEventCommand);
                var add = _App.Next<AddEventViewModel>();
                (add.Name, add.Type, add.Location, add.Status) = (name, add.Types.First(), "Hall", add.Statuses.First());
                (add.StartDate, add.StartTime) = (DateTime.Today.AddDays(1), TimeSpan.FromHours(20));
                await AppFixture.Tap(add.AddCommand);
            }
            // Synced comes before the ID is read, since the ID is taken from the current artist's
            // Tasks or Events by name. First throws if none matches.
            await AppFixture.Synced();
            var artist = UserProfile.Instance.User.CurrentArtist;
            return task ? artist.Tasks.First(t => t.Name == name).ID : artist.Events.First(e => e.Name == name).ID;
        }

        /// <summary>Links the item to the task or event through the vault's Add link sheet and the select dialog (J52).</summary>
        private async Task Link(string name, bool task, string targetName)
        {
            var vault = await _App.Open<VaultViewModel>();
            // The action-sheet answer is chosen by the task flag: "Link to a task" or "Link to an
            // event".
            Acr.UserDialogs.AbstractUserDialogs.Answer = config => task ? "Link to a task" : "Link to an event";
            try
            {
                // The vault item is passed as the command parameter of AddLinkCommand.
                await AppFixture.Tap(vault.AddLinkCommand, vault.Items.First(i => i.Name == name));
            }
            finally
            {
                Acr.UserDialogs.AbstractUserDialogs.Answer = null;
            }
            var select = _App.Next<DialogSelectItemViewModel>();
            // The target is picked by name from the select dialog's items.
            await AppFixture.Tap(select.ItemSelectedCommand, select.Items.First(i => i.Name == targetName));
            _App.Next<VaultViewModel>();
            // The item must already be in ApiServer.Store; Stored returns null otherwise.
            var (id, artist) = (Stored(name)["ID"], UserProfile.Instance.User.CurrentArtist);
            // Waits until the app-side task or event with targetName lists the item's ID. Single
            // needs exactly one task or event with that name.
            await Until(() => (task ? artist.Tasks.Where(t => t.Name == targetName).Select(t => t.ResourceIDs) : artist.Events.Where(e => e.Name == targetName).Select(e => e.ResourceIDs)).Single().Contains((string)id));
        }

        /// <summary>
        /// Returns the first object in the named list ("Tasks" or "Events") of the server's artist
        /// tree with that ID. First throws if it is absent.
        /// </summary>
        private static JObject StoredItem(string list, string id) =>
            ApiServer.Store.GetArtistTree(UserProfile.Instance.User.CurrentArtist.ID)[list].OfType<JObject>().First(o => (string)o["ID"] == id);

        /// <summary>A typed note added from the vault (J46's path, queued).</summary>
        private async Task AddNote(string name, string text)
        {
            // A typed note with no tags and default privacy. Text is set before Proceed because
            // Proceed with no text only shows a message, as the Rules test below checks.
            await AppFixture.Tap((await _App.Open<VaultViewModel>()).WriteNoteCommand);
            var note = _App.Next<AddVaultItemNoteViewModel>();
            note.Text = text;
            await AppFixture.Tap(note.ProceedCommand);
            note.Name = name;
            await AppFixture.Tap(note.CompleteCommand);
            _App.Next<VaultViewModel>();
        }

        [Fact]
        public async Task J50_EditsANotesTitlePrivacyTagsAndText()
        {
            await _App.Subscribed();
            var (name, renamed) = (Unique("Setlist"), Unique("Setlist v2"));
            // The note is synced before editing so the server already holds the first version.
            await AddNote(name, "Intro");
            await AppFixture.Synced();
            await AppFixture.Tap((await _App.Open<VaultViewModel>()).EditItemCommand, await Item(name));
            var edit = _App.Next<AddVaultItemNoteViewModel>();
            // Editing reuses the note view model, prefilled with the stored text.
            Assert.Equal("Intro", edit.Text);
            await AppFixture.Tap(edit.AddTagsCommand);
            var tags = _App.Next<SelectVaultTagsViewModel>();
            tags.FilterText = "live";
            await AppFixture.Tap(tags.AddTagCommand);
            await AppFixture.Tap(tags.DoneCommand);
            (edit.Text, edit.Private) = ("Intro, Outro", true);
            await AppFixture.Tap(edit.ProceedCommand);
            edit.Name = renamed;
            await AppFixture.Tap(edit.CompleteCommand);
            _App.Next<VaultViewModel>();
            await AppFixture.Synced();
            var stored = Stored(renamed);
            // After one edit the stored Version is expected to be 2, together with the new text
            // and Private visibility.
            Assert.Equal(("Intro, Outro", "Private", 2), ((string)stored["Text"], (string)stored["Visibility"], (int)stored["Version"]));
            Assert.Equal(new[] { "live" }, stored["Tags"].Select(t => (string)t));
            // The old name must be gone, so a rename replaces the item rather than adding a copy.
            Assert.Null(Stored(name));
        }

        [Fact]
        public async Task J51_DeletesALinkedItemAfterTheUndoWindow()
        {
            await _App.Subscribed();
            var name = Unique("Old demo");
            await AddFile("pdf", name);
            var taskID = await AddTaskOrEvent(true, Unique("Mix"));
            // The task's name is looked up by ID because Link selects targets by name.
            await Link(name, true, UserProfile.Instance.User.CurrentArtist.Tasks.First(t => t.ID == taskID).Name);
            var vault = await _App.Open<VaultViewModel>();
            // Every dialog is answered with true, which confirms the delete.
            Acr.UserDialogs.AbstractUserDialogs.Answer = config => true;
            try
            {
                await AppFixture.Tap(vault.DeleteCommand, await Item(name));
                // The item leaves the app's list at once, but the server still holds it until the
                // undo window has passed; Until then waits for the deletion.
                Assert.DoesNotContain(vault.Items, i => i.Name == name);
                Assert.NotNull(Stored(name));
                await Until(() => Stored(name) == null);
            }
            finally
            {
                Acr.UserDialogs.AbstractUserDialogs.Answer = null;
            }
            Assert.DoesNotContain(UserProfile.Instance.User.CurrentArtist.Resources, r => r.Name == name);
            // Deleting a linked item also empties the task's ResourceIDs on the server.
            Assert.Empty(StoredItem("Tasks", taskID)["ResourceIDs"]);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task J52_LinksAnItemToATaskAndToAnEvent(bool task)
        {
            await _App.Subscribed();
            var (name, target) = (Unique("Rider"), Unique(task ? "Book van" : "Gig"));
            await AddFile("pdf", name);
            var targetID = await AddTaskOrEvent(task, target);
            await Link(name, task, target);
            // Single requires the linked item's ID to be the only entry in the target's
            // ResourceIDs.
            Assert.Equal(Stored(name)["ID"], StoredItem(task ? "Tasks" : "Events", targetID)["ResourceIDs"].Single());
        }

        [Fact]
        public async Task J53_RemovesVaultLinksFromManageLinksAndFromTheEvent()
        {
            await _App.Subscribed();
            var (name, task, gig) = (Unique("Chart"), Unique("Rehearse"), Unique("Show"));
            await AddFile("pdf", name);
            var taskID = await AddTaskOrEvent(true, task);
            var eventID = await AddTaskOrEvent(false, gig);
            await Link(name, true, task);
            await Link(name, false, gig);
            await AppFixture.Tap((await _App.Open<VaultViewModel>()).ManageLinksCommand, await Item(name));
            var links = _App.Next<VaultLinksViewModel>();
            // The links are listed in the order they were made: task first, then event.
            Assert.Equal(new[] { task, gig }, links.Items.Select(i => i.Name));
            Acr.UserDialogs.AbstractUserDialogs.Answer = config => true;
            try
            {
                // One link is removed from the manage-links screen.
                await AppFixture.Tap(links.DeleteLinkCommand, links.Items.First(i => i.Name == task));
                Assert.Equal(new[] { gig }, links.Items.Select(i => i.Name));
                // The remaining event is opened from the links list, and its link is then removed
                // from the event screen.
                await AppFixture.Tap(links.ViewItemCommand, links.Items.Single());
                var show = _App.Next<EventViewModel>();
                await AppFixture.Tap(show.DeleteItemCommand, show.LinkedItems.Single(i => i.Name == name));
                Assert.Empty(show.LinkedItems);
            }
            finally
            {
                Acr.UserDialogs.AbstractUserDialogs.Answer = null;
            }
            // Both server records and the app's event must end with no resource IDs.
            Assert.Empty(StoredItem("Tasks", taskID)["ResourceIDs"]);
            Assert.Empty(StoredItem("Events", eventID)["ResourceIDs"]);
            Assert.Empty(UserProfile.Instance.User.CurrentArtist.Events.First(e => e.ID == eventID).ResourceIDs);
        }

        [Theory]
        [InlineData("photo")]
        [InlineData("audio")]
        [InlineData("pdf")]
        [InlineData("note")]
        public async Task J54_ViewsPlaysAndDownloadsTheStoredFileByteForByte(string kind)
        {
            await _App.Subscribed();
            var name = Unique(kind);
            // Notes carry no file, so bytes stays null for them. For other kinds it holds the
            // TestFile content.
            var bytes = kind == "note" ? null : await AddFile(kind, name);
            if (kind == "note")
            {
                await AddNote(name, "Bridge");
            }
            await AppFixture.Tap((await _App.Open<VaultViewModel>()).ViewItemCommand, await Item(name));
            if (kind == "note")
            {
                Assert.Equal("Bridge", _App.Next<VaultItemNoteViewModel>().Text);
            }
            else if (kind == "photo")
            {
                var photo = _App.Next<VaultItemPhotoViewModel>();
                // The photo data loads after the view is shown, so the test waits before comparing
                // bytes.
                await Until(() => photo.Data != null);
                Assert.Equal(bytes, photo.Data);
                await AppFixture.Tap(photo.ViewPictureCommand);
                _App.Next<DisplayImageViewModel>();
            }
            else if (kind == "audio")
            {
                var audio = _App.Next<VaultItemAudioViewModel>();
                await Until(() => audio.HaveFile);
                // The audio is compared through the file written at FilePath, not an in-memory
                // buffer.
                Assert.Equal(bytes, System.IO.File.ReadAllBytes(audio.FilePath));
                await AppFixture.Tap(audio.PlayPauseAudioCommand);
                Assert.True(audio.Playing);
            }
            else
            {
                var file = _App.Next<VaultItemFileViewModel>();
                await Until(() => file.HaveFile);
                Assert.Equal(bytes, file.Data);
                await AppFixture.Tap(file.ViewFileCommand);
                var pdf = _App.Next<DisplayPDFViewModel>();
                await Until(() => pdf.Bytes != null);
                await AppFixture.Tap(pdf.DownloadFileCommand);
                // The download is expected in the temp folder under pdf.Filename. It is deleted
                // after the check.
                var downloaded = Path.Combine(Path.GetTempPath(), pdf.Filename);
                Assert.Equal(bytes, System.IO.File.ReadAllBytes(downloaded));
                System.IO.File.Delete(downloaded);
            }
        }

        [Fact]
        public async Task J55_FiltersTheVaultByTypeAndTag()
        {
            await _App.Subscribed();
            var (photo, pdf, tag) = (Unique("Cover"), Unique("Contract"), Unique("tour"));
            await AddFile("photo", photo);
            await AddFile("pdf", pdf);
            // Only the PDF gets the tag, through the file view model's edit path.
            await AppFixture.Tap((await _App.Open<VaultViewModel>()).EditItemCommand, await Item(pdf));
            var edit = _App.Next<AddVaultItemFileViewModel>();
            await AppFixture.Tap(edit.AddTagsCommand);
            var tags = _App.Next<SelectVaultTagsViewModel>();
            tags.FilterText = tag;
            await AppFixture.Tap(tags.AddTagCommand);
            await AppFixture.Tap(tags.DoneCommand);
            await AppFixture.Tap(edit.CompleteCommand);
            var vault = _App.Next<VaultViewModel>();
            // Filtering by Image must leave only images, the new photo among them.
            await AppFixture.Tap(vault.TypeUpdateCommand, vault.Types.First(t => t.Type == VaultItemViewModel.enmType.Image));
            Assert.Contains(vault.Items, i => i.Name == photo);
            Assert.All(vault.Items, i => Assert.Equal(VaultItemViewModel.enmType.Image, i.Type));
            // Types[0] is chosen before the tag filter. The assertion after it expects exactly the
            // tagged PDF.
            await AppFixture.Tap(vault.TypeUpdateCommand, vault.Types[0]);
            await AppFixture.Tap(vault.SelectedTagCommand, vault.Tags.First(t => t.Text == tag));
            Assert.Equal(new[] { pdf }, vault.Items.Select(i => i.Name));
            // Tapping the same tag again brings the photo back, so a second tap turns the tag
            // filter off.
            await AppFixture.Tap(vault.SelectedTagCommand, vault.Tags.First(t => t.Text == tag));
            Assert.Contains(vault.Items, i => i.Name == photo);
        }

        /// <summary>Whether the app has shown this message (as a snackbar or as a plain toast).</summary>
        private static int StoredCount() => ApiServer.Store.GetArtistTree(UserProfile.Instance.User.CurrentArtist.ID)["Resources"].Count();

        [Fact]
        public async Task Rules_AMissingTextTitleOrFileShowsTheAppsMessageAndSendsNothing()
        {
            await _App.Subscribed();
            // Counts the Resources in the server's artist tree before the failed attempts.
            var before = StoredCount();
            await AppFixture.Tap((await _App.Open<VaultViewModel>()).WriteNoteCommand);
            var note = _App.Next<AddVaultItemNoteViewModel>();
            // Proceed with empty text keeps the complete step hidden and shows the text message.
            await AppFixture.Tap(note.ProceedCommand);
            Assert.False(note.CompleteNoteVisible);
            await Toasted("Looks like you forgot to enter the text");
            note.Text = "Chorus";
            await AppFixture.Tap(note.ProceedCommand);
            // With text but no title, Complete shows the title message.
            await AppFixture.Tap(note.CompleteCommand);
            await Toasted("Looks like you forgot to enter the title");
            await AppFixture.Tap(note.CloseCommand);
            await AppFixture.Tap(_App.Next<VaultViewModel>().AttachFileCommand);
            var file = _App.Next<AddVaultItemFileViewModel>();
            // No PickedPath hook is set here, so browsing picks no file.
            await AppFixture.Tap(file.BrowseFileCommand);
            await AppFixture.Tap(file.ProceedCommand);
            await Toasted("Looks like you forgot to select a file");
            await AppFixture.Tap(file.CloseCommand);
            _App.Next<VaultViewModel>();
            await AppFixture.Synced();
            // After syncing, an unchanged count means none of the three attempts reached the
            // server.
            Assert.Equal(before, StoredCount());
        }

        [Fact]
        public async Task Rules_UndoWithinThreeSecondsKeepsTheItem()
        {
            await _App.Subscribed();
            var name = Unique("Keeper");
            await AddFile("pdf", name);
            var vault = await _App.Open<VaultViewModel>();
            // Toasts shown before this point are skipped, so an earlier delete's toast can't
            // satisfy the wait.
            var toasts = Acr.UserDialogs.AbstractUserDialogs.Toasts.Count;
            await AppFixture.Tap(vault.DeleteCommand, await Item(name));
            await Until(() => Acr.UserDialogs.AbstractUserDialogs.Toasts.Skip(toasts).Contains("Attachment has been deleted"));
            // LastToast is read right after the wait. Its action button must be labelled "Undo".
            var undo = Acr.UserDialogs.AbstractUserDialogs.LastToast;
            Assert.Equal(("Attachment has been deleted", "Undo"), (undo.Message, undo.Action.Text));
            Assert.DoesNotContain(vault.Items, i => i.Name == name);
            await Task.Delay(1000); // a user reads the toast before tapping Undo
            // The Undo action is invoked directly, inside the three-second window.
            undo.Action.Action();
            await Until(() => vault.Items.Any(i => i.Name == name));
            await Toasted("Phew...the attachment has been resurrected!");
            await AppFixture.Synced();
            // After syncing, the server must still hold the item.
            Assert.NotNull(Stored(name));
        }

        [Fact]
        public async Task Rules_LinkingAnItemTheServerDoesNotHoldShowsInvalidData()
        {
            await _App.Subscribed();
            var taskID = await AddTaskOrEvent(true, Unique("Print"));
            // The parameter pairs a resource ID that ApiServer.Store does not hold with a real
            // task ID.
            await AppFixture.Tap((await _App.Open<VaultViewModel>()).LinkToTaskCommand, ("gone", taskID));
            await Toasted("Sorry, the data you entered wasn't valid");
            // The rejected link leaves the task's ResourceIDs empty on the server.
            Assert.Empty(StoredItem("Tasks", taskID)["ResourceIDs"]);
        }
    }
}
