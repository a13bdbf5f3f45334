/*
 * Describes a stored resource with text, an optional file ID, a type, an optional file type, a
 * visibility and tags. Its enums serialize as names. ResourceRequest adds a filename and a data
 * string on top of every Resource field.
 */
using System;
using System.Collections.Generic;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Renvevik.App.Core.Models
{
    public class Resource : SyncObject
    {
		public string ID { get; set; }
		[JsonConverter(typeof(StringEnumConverter))]
		public ResourceType Type { get; set; }
		[JsonConverter(typeof(StringEnumConverter))]
		public ResourceFileType? FileType { get; set; }
		public string Name { get; set; }
		public string Text { get; set; }
        public string FileID { get; set; }
		public string CreatedBy { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
		[JsonConverter(typeof(StringEnumConverter))]
		public ResourceVisibility Visibility { get; set; }
		public List<string> Tags { get; set; }

        /// <summary>
        /// Tags starts empty, so it is non-null after either constructor.
        /// </summary>
        public Resource()
        {
            this.Tags = new List<string>();
        }

        /// <summary>
        /// Sets every property except CreatedBy, which stays null. A null tags argument becomes an
        /// empty list. The fileType parameter is not nullable, so FileType always has a value after
        /// this constructor.
        /// </summary>
        public Resource(string id, ResourceType type, ResourceFileType fileType, string name, string text, string fileID, DateTimeOffset createdDate, ResourceVisibility visibility, List<string> tags)
        {
            this.ID = id;
            this.Type = type;
            this.FileType = fileType;
            this.Name = name;
            this.Text = text;
            this.FileID = fileID;
            this.CreatedDate = createdDate;
            this.Visibility = visibility;
            this.Tags = tags ?? new List<string>();
        }

		/// <summary>
		/// True if the ID or the ClientID equals its argument.
		/// </summary>
		public bool Equals(string id, string clientID)
		{
			return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
		}
	}

    /// <summary>
    /// Adds Filename and DataString to the full set of Resource fields.
    /// </summary>
    public class ResourceRequest : Resource
    {
        public string Filename { get; set; }
        public string DataString { get; set; }
    }
}
