/*
 * Root object for an artist's synced data: its identity, default currency and type, plus lists of
 * events, invitation codes, tasks, opportunities, goals, contacts, members, resources and
 * projects, a Finances object and social profiles. Both constructors create every list and the
 * Finances object, so callers can add items without null checks. Equals(id, clientID) finds this
 * artist by either its server ID or its inherited ClientID.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Models
{
    public class Artist : SyncObject
    {
        public string ID { get; set; }

        public string DisplayName { get; set; }

        public string DefaultCurrencyID { get; set; }

        /// <summary>
        /// StringEnumConverter writes ArtistType as its member name rather than its number and
        /// reads it back from that name, so renaming a member changes the JSON.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ArtistType ArtistType { get; set; }

        public IList<Event> Events { get; set; }

        public IList<InvitationCode> InvitationCodes { get; set; }

        public IList<Task> Tasks { get; set; }

        public Finances Finances { get; set; }

        public IList<Opportunity> Opportunities { get; set; }

        public IList<Goal> Goals { get; set; }

        public IList<Contact> Contacts { get; set; }

        public IList<Member> Members { get; set; }

        public IList<Resource> Resources { get; set; }

        public IList<Project> Projects { get; set; }

        /// <summary>
        /// Neither constructor sets Social, so it stays null until something assigns it.
        /// </summary>
        public SocialProfiles Social { get; set; }

        public bool HasActiveSubscription { get; set; }

        public Artist() : base()
        {
            Events = new List<Event>();
            InvitationCodes = new List<InvitationCode>();
            Tasks = new List<Task>();
            Finances = new Finances();
            Opportunities = new List<Opportunity>();
            Goals = new List<Goal>();
            Contacts = new List<Contact>();
            Members = new List<Member>();
            Resources = new List<Resource>();
            Projects = new List<Project>();
            HasActiveSubscription = false;
        }

        /// <summary>
        /// This overload does not call the parameterless constructor, so it starts every
        /// collection itself.
        /// </summary>
        public Artist(string displayName, string defaultCurrencyID, ArtistType artistType)
        {
            // The base class's parameterless constructor still runs implicitly before this body.
            // ID is left null here.
            DisplayName = displayName;
            DefaultCurrencyID = defaultCurrencyID;
            ArtistType = artistType;

            Events = new List<Event>();
            InvitationCodes = new List<InvitationCode>();
            Tasks = new List<Task>();
            Finances = new Finances();
            Opportunities = new List<Opportunity>();
            Goals = new List<Goal>();
            Contacts = new List<Contact>();
            Members = new List<Member>();
            Resources = new List<Resource>();
            Projects = new List<Project>();
            HasActiveSubscription = false;
        }

        /// <summary>
        /// This is an overload, not an override of object.Equals, so it does not change how == or
        /// collections compare artists. A match on either the server ID or the ClientID is enough
        /// to return true.
        /// </summary>
        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }
}
