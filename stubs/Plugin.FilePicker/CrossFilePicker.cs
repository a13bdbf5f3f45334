// Stands in for Plugin.FilePicker (not served here): the file browser, answered by a file path from a hook.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; set; } = new FilePickerStandIn();

        /// <summary>
        /// The path of the file the user picks, or null to cancel. Unset means cancelled.
        /// </summary>
        public static Func<string> PickedPath { get; set; }
    }

    public class FilePickerStandIn : IFilePicker
    {
        public Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var path = CrossFilePicker.PickedPath?.Invoke();
            return Task.FromResult(string.IsNullOrEmpty(path) || !File.Exists(path) ? null : new FileData(path));
        }
    }
}
