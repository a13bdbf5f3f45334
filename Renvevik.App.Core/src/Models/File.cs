/*
 * Holds an uploaded file's bytes and details as a synced object. FileMeta carries the content
 * type, description and uploader. Each class has an empty constructor and one that sets every
 * property at once.
 */
using System;
using Renvevik.App.Core.Common;

namespace Renvevik.App.Core.Models
{
    public class File : SyncObject
    {
		public string ID { get; set; }
		/// <summary>
		/// Set separately from Data; nothing here keeps it equal to Data.Length.
		/// </summary>
		public long Length { get; set; }
		public DateTimeOffset UploadDate { get; set; }
		public string Filename { get; set; }
		public byte[] Data { get; set; }
		public FileMeta MetaData { get; set; }

        public File() { }

		public File(string id, long length, DateTimeOffset uploadDate, string filename, byte[] data, FileMeta metaData)
		{
			this.ID = id;
			this.Length = length;
			this.UploadDate = uploadDate;
			this.Filename = filename;
			this.Data = data;
			this.MetaData = metaData;
		}
    }

    public class FileMeta
    {
		public string ContentType { get; set; }
		public string Description { get; set; }
		public string UploadedBy { get; set; }

        public FileMeta() { }

        public FileMeta(string contentType,string description, string uploadedBy)
        {
            this.ContentType = contentType;
            this.Description = description;
            this.UploadedBy = uploadedBy;
        }
    }
}
