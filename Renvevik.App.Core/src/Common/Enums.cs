/*
 * Shared enumerations for artists, tasks, events, finances, goals, vault resources, sync and
 * request errors, and UI messages and headers, all declared in the nested
 * Renvevik.App.Core.Common.Enums namespace. None of these enums gives explicit values. Each member
 * therefore takes an implicit integer from 0 in declaration order. Inserting or reordering members
 * changes the number behind every later member, including any number that has already been stored
 * or sent. The first member of each enum is also the default value of an unassigned field of that
 * type.
 */
namespace Renvevik.App.Core.Common
{
    namespace Enums
    {
        public enum ArtistType
        { 
            Individual,
            Band
        }

        public enum MemberType
        {
            Admin,
            Regular
        }

        public enum TaskRecurrence
        {
            Daily, Weekly, Monthly, Quarterly, Annually
        }

        public enum TaskStatus
        {
            /// <summary>
            /// Pending is 0, so a TaskStatus that has never been set reads as Pending.
            /// </summary>
            Pending,
            Completed
        }

        public enum EventType
        {
            Gig,
            Rehearsal,
            Meeting,
            Other
        }

        public enum EventAttendanceStatus
        {
            /// <summary>
            /// Attending is 0, so a default EventAttendanceStatus reads as Attending, not Pending.
            /// </summary>
            Attending,
            NotAttending,
            Pending
        }
        
        public enum EventDateStatus
        {
            Upcoming,
            Past
        }

        public enum FinanceItemType
        {
            Income,
            Expense,
            Balance
        }

        /// <summary>
        /// Utility.GetIncomeTypeName gives spaced labels to GigIncome, MusicSales, SessionWork and
        /// MerchSales. Every other member, such as Royalties or Crowdfunding, is shown under its
        /// own name.
        /// </summary>
        public enum IncomeType
        {
            GigIncome,
            MusicSales,
            Royalties,
            Tips,
            SessionWork,
            Donation,
            Crowdfunding,
            MerchSales,
            Other
        }

        /// <summary>
        /// Utility.GetExpenseTypeName maps eight members to display labels, for example
        /// MixingMastering to "Mixing/Mastering". The rest, such as PR or Payout, are shown under
        /// their member names.
        /// </summary>
        public enum ExpenseType
        {
            Marketing,
            Promotion,
            PR,
            Stationary,
            StudioTime,
            MixingMastering,
            Distribution,
            Merch,
            Payout,
            Equipment,
            Styling,
            PhotoVideo,
            LegalFees,
            Accommodation,
            SessionMusicians,
            VenueBooking,
            Transportation,
            FoodDrink,
            Other
        }

        public enum BudgetPeriod
        {
            LastMonth,
            LastYear,
            CurrentMonth,
            CurrentYear
        }

        public enum ExportFormat
        {
            CSV,
            Excel,
            PDF
        }

        /// <summary>
        /// Utility.GetGoalTypeName has a display label for each of these nine members. A member
        /// added later without a matching case falls back to its raw name.
        /// </summary>
        public enum GoalType
        {
            TwitterFollowers,
            FacebookLikes,
            InstagramFollowers,
            MailingList,
            YouTubeViews,
            Gigs,
            Profit,
            SoundCloudPlays,
            LoudUpConnections
        }

        public enum GoalStatus
        {
            Active,
            Completed
        }

        public enum ActivityType
        {
            NewUser, 
            NewEvent,
            NewTask,
            NewExpense,
            NewIncome,
            NewBudget,
            BudgetUpdate,
            EventUpdated,
            EventStatusUpdated,
            EventNote,
            NewContact,
            NewOpportunity,
            OpportunityNote,
            NewGoal,
            GoalUpdated,
            EventAttendance
        }

        /// <summary>
        /// The first four members share names and numbers with SyncErrorType. From 4 onward they
        /// differ.
        /// </summary>
        public enum RequestErrorType
        {
            Conflict,
            TokenExpired,
            SubscriptionRequired,
            Offline,
            LogoutNotificationsFailure,
            Other
        }

        public enum SyncStatus
        {
            Success,
            Conflict,
            NotFound
        }

        /// <summary>
        /// A numeric cast between this enum and RequestErrorType is only meaningful for values 0 to
        /// 3. For example, HostUnreachable (4) would cast to
        /// RequestErrorType.LogoutNotificationsFailure (4).
        /// </summary>
        public enum SyncErrorType
        {
            Conflict,
            TokenExpired,
            SubscriptionRequired,
            Offline,
            HostUnreachable,
            BadRequest,
            ServerError,
            Forbidden
        }

        public enum PricingPlanFrequency
        {
            Monthly,
            Annual
        }

        /// <summary>
        /// Read together with ResourceType.File in Utility.GetVaultItemViewModel to pick the PDF,
        /// image or audio view model.
        /// </summary>
        public enum ResourceFileType
        {
            Audio,
            Image,
            PDF
        }
        /// <summary>
        /// Text selects the note view model in Utility.GetVaultItemViewModel whatever the
        /// resource's FileType holds.
        /// </summary>
        public enum ResourceType
        {
            Text,
            File
        }

        public enum ResourceVisibility
        {
            Public,
            Private
        }

        public enum DataFetchType
        {
            Client,
            Server,
            ClientOrServer
        }

        public enum ContactType
        {
            Promotion,
            Venues,
            Press,
            Printing,
            Bands,
            Musicians,
            Technical
        }

        public enum OpportunityStatus
        {
            Pending,
            Completed,
            Cancelled
        }

        public enum DeviceType
        {
            Android,
            iOS
        }

        public enum AppMessageType
        {
            NoPendingTasks,
            NoCompletedTasks,
            NoUpcomingEvents,
            NoTasksDueToday,
            NoProjects,
            NoActiveGoals,
            NoCompletedGoals,
            NoUpcomingGigs,
            NoUpcomingRehearsals,
            NoUpcomingMeetings,
            NoUpcomingOherEvents,
            NoPastEvents
        }

        public enum EventStatus
        {
            /// <summary>
            /// Tentative is 0 and so is the default status of an event whose status was never
            /// assigned.
            /// </summary>
            Tentative, 
            Confirmed,
            Cancelled
        }

        public enum AppPageHeaderTypes
        {
            Projects,
            GoalsActive,
            GoalsCompleted,
            EventsUpcoming,
            EventsPast,
            Finance,
            Social,
            TasksPending,
            TasksCompleted,
            Vault
        }

        public enum UpdateAction
        {
            Create, 
            Update,
            Delete
        }

        /// <summary>
        /// Utility.GoToSocialPage builds a profile link for each of these six platforms. Facebook
        /// uses the username with the ID as fallback, and YouTube uses the channel ID.
        /// </summary>
        public enum SocialInsightsPlatform
        {
            Facebook,
            Twitter,
            Instagram,
            YouTube,
            SoundCloud,
            LoudUp
        }

        public enum SocialInsightsChange
        {
            /// <summary>
            /// None is 0, so an uninitialised change reads as None.
            /// </summary>
            None,
            Increase,
            Decrease
        }

        /// <summary>
        /// What a finance export holds: the transactions of the overview, or the budget.
        /// </summary>
        public enum FinanceExportType
        {
            Overview,
            Budget
        }
    }
}
