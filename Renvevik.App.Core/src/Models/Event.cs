/*
 * A scheduled event with type, status, dates, place, coordinates, income, a linked contact, notes,
 * attendances and resource IDs. It also has a computed DateStatus that is never serialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Models
{
    public class Event : SyncObject
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public EventType Type { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public EventStatus Status { get; set; }

        public DateTimeOffset StartDate { get; set; }

        /// <summary>
        /// EndDate is optional. When it is null, DateStatus depends on StartDate alone.
        /// </summary>
        public DateTimeOffset? EndDate { get; set; }

        public string Location { get; set; }

        public string Address { get; set; }

        public double? Longitude { get; set; }

        public double? Latitude { get; set; }

        public decimal Income { get; set; }

        public Contact Contact { get; set; }

        public IList<EventNote> Notes { get; set; }

        public IList<EventAttendance> Attendances { get; set; }

        /// <summary>
        /// Resources are referenced here by ID, not held as objects.
        /// </summary>
        public IList<string> ResourceIDs { get; set; }

        /// <summary>
        /// An event is Upcoming if its start or end is at or after local midnight today, and Past
        /// otherwise. An event that started yesterday and ends tomorrow is Upcoming. So is one that
        /// started earlier today, even if it has already finished. One that started and ended
        /// yesterday is Past.
        /// </summary>
        [JsonIgnore]
        public EventDateStatus DateStatus => StartDate >= DateTime.Today || (EndDate.HasValue && EndDate.Value >= DateTime.Today) ? EventDateStatus.Upcoming : EventDateStatus.Past;

        public Event() : base()
        {
            Notes = new List<EventNote>();
            Attendances = new List<EventAttendance>();
            ResourceIDs = new List<string>();
        }

        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }
}
