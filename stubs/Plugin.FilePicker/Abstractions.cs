// Stands in for Plugin.FilePicker (not served here): the picker interface and the picked file.
using System.IO;
using System.Threading.Tasks;

namespace Plugin.FilePicker.Abstractions
{
    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }

    public class FileData
    {
        public FileData(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public string FileName => Path.GetFileName(FilePath);

        public byte[] DataArray => File.ReadAllBytes(FilePath);

        public Stream GetStream()
        {
            return File.OpenRead(FilePath);
        }
    }
}
