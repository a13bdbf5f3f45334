/*
 * Supplies the app's user-facing text: a time-of-day greeting, a welcome line, random page
 * headers, empty-state messages and praise for finished tasks, plus a pass-through to the quote
 * repository. Each text comes from a fixed in-memory table and is picked at random with a fresh
 * Random per call. The welcome line is the only text with state. It is chosen from the tags that
 * match the current local hour and kept in the Akavache memory cache together with the period it
 * was picked for. Repeated calls return the same line until local time moves into another
 * TimeOfDay period.
 */
using Akavache;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    internal class AppMessageService : IAppMessageService
    {
        /// <summary>
        /// Finer, overlapping bands of the day, used only to pick welcome lines; GetMessageTags can
        /// return two of them for one hour, e.g. 15:00 gives Afternoon and LateAfternoon.
        /// </summary>
        private enum MessageTag
        {
            EarlyMorning = 0,
            Morning = 1,
            Afternoon = 2,
            LateAfternoon = 3,
            Evening = 4,
            Night = 5,
            LateNight = 6
        }

        /// <summary>
        /// Coarse periods that choose the greeting word and decide when the cached welcome line
        /// goes stale; GetTimeOfDay maps each hour of the day to exactly one of them.
        /// </summary>
        private enum TimeOfDay
        {
            Morning = 0,
            Afternoon = 1,
            Evening = 2,
            Night = 3
        }

        /// <summary>
        /// Cache record pairing a chosen welcome line with the period it was chosen in, so
        /// GetWelcomeMessage can tell whether the line is still current.
        /// </summary>
        private class WelcomeMessage
        {
            public TimeOfDay TimeOfDay { get; set; }
            public string Message { get; set; }
        }

        private IQuoteRepository _Repository;
        private ICacheManager _CacheManager;

        /// <summary>
        /// Single cache key, so only one welcome line is held at a time and each new pick
        /// overwrites the last.
        /// </summary>
        private const string WELCOME_MESSAGE_CACHE_KEY = "WelcomeMessage";

        /// <summary>
        /// Greeting word per TimeOfDay; all four periods have an entry, so the lookup in
        /// GetGreeting cannot miss.
        /// </summary>
        private Dictionary<TimeOfDay, string> _WelcomeGreetings = new Dictionary<TimeOfDay, string>
        {
            { TimeOfDay.Morning, "Good morning" },
            { TimeOfDay.Afternoon, "Good afternoon" },
            { TimeOfDay.Evening, "Good evening" },
            { TimeOfDay.Night, "Hey" }
        };
        /// <summary>
        /// Candidate welcome lines per MessageTag. When an hour matches two tags their lists are
        /// pooled, so at 07:00 the pick is one of 2 + 3 = 5 lines. Some entries embed &lt;br /&gt;
        /// as literal text.
        /// </summary>
        private Dictionary<MessageTag, List<string>> _WelcomeMessages = new Dictionary<MessageTag, List<string>>
        {
            { MessageTag.EarlyMorning, new List<string>{"Rise and shine! Here's a warm cup of inspiration to fuel your morning:", "Rise and shine! Here's your daily dose of inspiration:" } },
            { MessageTag.Morning, new List<string>{"With a new day comes new inspiration!", "Here's some motivation to start your day off right:", "Here's some inspiration to kick off your day in style:"} },
            { MessageTag.Afternoon, new List<string>{"Need some inspiration? Here's an afternoon snack:", "You already crushed the morning, but you're just getting started.<br />Here's some inspiration to keep you going:", "Here's a little rocket fuel to propel you through the afternoon:", "Need an energy boost? Here's a shot of inspiration:"} },
            { MessageTag.LateAfternoon, new List<string>{"Need an afternoon pick-me-up? Here's some inspiration:", "Here's some inspiration to tide you over 'til dinner:"} },
            { MessageTag.Evening, new List<string>{"Here's some inspiration to get you through the home stretch:", "You've already made it this far, finish the day strong.<br />Here's some inspiration to get you there:", "Here's some motivation to carry you through the final stretch:", "Need some inspiration? Here's a log to throw on the fire:", "Finishing up a project? Here's some inspiration to power you through:", "You're almost through the day! Here's some motivation to get you to the finish line:"} },
            { MessageTag.Night, new List<string>{"Still at it? Don't forget your work will be right where you left it tomorrow.", "Ready to wind things down? Relaxation is a great way to decompress from the day", "Stuck in the middle of a project? Don't worry, we'll save your place for you."} },
            { MessageTag.LateNight, new List<string>{"Stuck on an idea that's keeping you up? Sleeping on it might give you the fresh perspective you need.", "Burning the midnight oil? Here's some inspiration to fuel the flame:", "Working on something that just can't wait till tomorrow?<br />Here's some motivation to power you through the night:", "Burning the midnight oil? It's ok to turn off the light and pick back up tomorrow.", "Pulling a late one? Night owls need their rest too!"} }
        };
        /// <summary>
        /// Empty-state texts per AppMessageType; a type with no entry here makes GetAppMessage
        /// throw KeyNotFoundException. Every list holds at least one string, so the random index is
        /// always in range.
        /// </summary>
        private Dictionary<AppMessageType, List<string>> _AppMessages = new Dictionary<AppMessageType, List<string>>
        {
            { AppMessageType.NoPendingTasks, new List<string>{"No pending tasks at the moment", "You don't have any pending tasks, but why not set some new ones?"} },
            { AppMessageType.NoCompletedTasks, new List<string>{"You haven't completed any tasks. Take some action to start moving towards your goals.", "You haven't completed any tasks. Take some action now to experience the satisfaction that comes with a job well done!"} },
            { AppMessageType.NoUpcomingEvents, new List<string>{"No upcoming events scheduled. Keep an eye out for new opportunities!", "You don't have any upcoming events, but now's a great time to line up some new ones."} },
            { AppMessageType.NoTasksDueToday, new List<string>{"You're all caught up! No tasks due today.", "You don't have any tasks due today, but why not set some new ones?"} },
            { AppMessageType.NoProjects, new List<string>{"You don't have any projects at the moment. Get in there and start some new ones!", "You don't have any active projects right now, but why not take on some new ones?"} },
            { AppMessageType.NoActiveGoals, new List<string>{"You don't have any active goals. Get in there and create some new ones!", "You don't have any active goals, but it's always a good idea to set some. \"Future you\" will thank you!" } },
            { AppMessageType.NoCompletedGoals, new List<string>{"You don't have any completed goals. One by one gets it all done!", "You don't have any completed goals. Start by checking off a smaller task and build from there.", "You don't have any completed goals, but one action step right now puts you on the path to achieving them.", "You don't have any completed goals. Check a smaller task off the list now and I promise you'll feel better after!", "You don't have any completed goals. Keep on top of your tasks to start inching closer!"} },
            { AppMessageType.NoUpcomingGigs, new List<string>{"No gigs scheduled. Time to start pounding the pavement!"} },
            { AppMessageType.NoUpcomingRehearsals, new List<string>{"No rehearsals scheduled, but don't forget to get some solo practice time."} },
            { AppMessageType.NoUpcomingMeetings, new List<string>{"No meetings scheduled, but now's a great time to get something on the books."} },
            { AppMessageType.NoUpcomingOherEvents, new List<string>{"You don't have anything scheduled. Keep an eye out for new opportunities!"} },
            { AppMessageType.NoPastEvents, new List<string>{"You don't have any past events, but the future is bright!"} }
        };
        /// <summary>
        /// Header suffixes per AppPageHeaderTypes, each starting in lower case; GetAppHeaderText
        /// returns one at random.
        /// </summary>
        private Dictionary<AppPageHeaderTypes, List<string>> _AppHeaders = new Dictionary<AppPageHeaderTypes, List<string>>
        {
            { AppPageHeaderTypes.Projects, new List<string>{ "here are your projects at a glance:", "here are all the exciting projects you're working on:" } },
            { AppPageHeaderTypes.GoalsActive, new List<string>{ "here are your current goals. Keep at it!", "here are your current goals. You got this!"} },
            { AppPageHeaderTypes.GoalsCompleted, new List<string>{ "here are your completed goals." } },
            { AppPageHeaderTypes.EventsUpcoming, new List<string>{ "here are your upcoming events:" } },
            { AppPageHeaderTypes.EventsPast, new List<string>{ "here are your past events:" } },
            { AppPageHeaderTypes.Finance, new List<string>{ "here is a list of your income and expenses:" } },
            { AppPageHeaderTypes.Social, new List<string>{ "here are your social profiles:" } },
            { AppPageHeaderTypes.TasksPending, new List<string>{ "here are your pending tasks:" } },
            { AppPageHeaderTypes.TasksCompleted, new List<string>{ "here are your completed tasks:" } },
            { AppPageHeaderTypes.Vault, new List<string>{ "welcome, you have now entered the Vault!" } }
        };
        /// <summary>
        /// Praise lines for a finished task; GetTaskCompletedMessage picks uniformly from all 15.
        /// </summary>
        private List<string> _TaskCompletedMessages = new List<string>
        {
            "Job well done!",
            "Keep at it!",
            "Great job!",
            "Nice one!",
            "Rock on!",
            "Rock 'n roll!",
            "You're killing it!",
            "Well played!",
            "Nicely done!",
            "Hell of a job!",
            "Damn good job!",
            "Solid work!",
            "Couldn't have done it better myself",
            "I'm impressed!",
            "You make it look easy!"
        };

        public AppMessageService(IQuoteRepository repository, ICacheManager cacheManager)
        {
            _Repository = repository;
            _CacheManager = cacheManager;
        }

        /// <summary>
        /// Looks up the word for the current period and appends the name after a space. At 14:00
        /// the result is "Good afternoon " followed by firstName, and a null name leaves the
        /// trailing space.
        /// </summary>
        public string GetGreeting(string firstName)
        {
            return $"{_WelcomeGreetings[GetTimeOfDay()]} {firstName}";
        }

        /// <summary>
        /// Pass-through to the repository; no caching or random choice happens here.
        /// </summary>
        public async Task<Quote> GetRandomQuote()
        {
            return await _Repository.GetRandomQuote();
        }

        public async Task<string> GetWelcomeMessage()
        {
            // The period is read before the cache, and this value is what the cached record is
            // compared against and stored with.
            TimeOfDay timeOfDay = GetTimeOfDay();

            // Akavache raises an error when the key is absent; Catch turns that, or any other
            // failure of the read, into null, so a missing entry takes the same path as a stale
            // one.
            WelcomeMessage message = await _CacheManager.MemoryCache.GetObject<WelcomeMessage>(WELCOME_MESSAGE_CACHE_KEY).Catch(Observable.Return<WelcomeMessage>(null));
            // The cached line is reused only while it was chosen in the same period; a line cached
            // at 11:00 (Morning) is replaced on the first call at 12:00 (Afternoon).
            if (message == null || message.TimeOfDay != timeOfDay)
            {

                // Every hour yields at least one tag, so the pool built below is never empty and
                // Next(0, Count) has a valid range.
                List<MessageTag> messageTags = GetMessageTags();
                // Flattens the lists of all matching tags into one pool; at 23:00, Night (3) and
                // LateNight (5) give 8 candidates.
                List<string> messages = _WelcomeMessages
                    .Where(m => messageTags.Contains(m.Key))
                    .SelectMany(m => m.Value)
                    .ToList();
                // Next's upper bound is exclusive, so the index runs from 0 to Count - 1.
                string newMessage = messages[new Random().Next(0, messages.Count)];

                // Stores the new pick with its period under the shared key, replacing any earlier
                // record, before returning it.
                await _CacheManager.MemoryCache.InsertObject(WELCOME_MESSAGE_CACHE_KEY, new WelcomeMessage
                {
                    Message = newMessage,
                    TimeOfDay = timeOfDay
                });

                return newMessage;
            }

            return message.Message;
        }

        /// <summary>
        /// Splits the local hour into four periods: 4 to 11 is Morning, 12 to 16 Afternoon, 17 to
        /// 20 Evening, and 21 to 23 plus 0 to 3 Night, which the final else covers across midnight.
        /// </summary>
        private TimeOfDay GetTimeOfDay()
        {
            int hour = DateTime.Now.Hour;
            if (hour >= 4 && hour < 12)
            {
                return TimeOfDay.Morning;
            }
            else if (hour >= 12 && hour < 17)
            {
                return TimeOfDay.Afternoon;
            }
            else if (hour >= 17 && hour < 21)
            {
                return TimeOfDay.Evening;
            }
            else
            {
                return TimeOfDay.Night;
            }
        }

        /// <summary>
        /// Unlike GetTimeOfDay, the checks here are independent ifs, so the bands overlap. Hours 4
        /// to 8 add EarlyMorning as well as Morning, 15 and 16 add LateAfternoon to Afternoon, and
        /// 23 to 3 add LateNight to Night. Hours 9 to 11, 12 to 14, 17 to 20 and 21 to 22 get a
        /// single tag.
        /// </summary>
        private List<MessageTag> GetMessageTags()
        {
            int hour = DateTime.Now.Hour;

            List<MessageTag> messageTags = new List<MessageTag>();
            if (hour >= 4 && hour < 9)
            {
                messageTags.Add(MessageTag.EarlyMorning);
            }
            if (hour >= 4 && hour < 12)
            {
                messageTags.Add(MessageTag.Morning);
            }
            if (hour >= 12 && hour < 17)
            {
                messageTags.Add(MessageTag.Afternoon);
            }
            if (hour >= 15 && hour < 17)
            {
                messageTags.Add(MessageTag.LateAfternoon);
            }
            if (hour >= 17 && hour < 21)
            {
                messageTags.Add(MessageTag.Evening);
            }
            // Uses || because the band wraps midnight; hour 2 matches through hour < 4.
            if (hour >= 21 || hour < 4)
            {
                messageTags.Add(MessageTag.Night);
            }
            if (hour >= 23 || hour < 4)
            {
                messageTags.Add(MessageTag.LateNight);
            }

            return messageTags;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a header type absent from _AppHeaders; a
        /// type with a single entry always returns that entry.
        /// </summary>
        public string GetAppHeaderText(AppPageHeaderTypes appPageHeaderType)
        {
            var headers = _AppHeaders[appPageHeaderType];
            return headers[new Random().Next(0, headers.Count)];
        }

        /// <summary>
        /// Uniform pick from the list for the type; NoUpcomingGigs, for one, has a single entry, so
        /// it always returns the same text.
        /// </summary>
        public string GetAppMessage(AppMessageType appMessageType)
        {
            var messages = _AppMessages[appMessageType];
            return messages[new Random().Next(0, messages.Count)];
        }

        /// <summary>
        /// Each call picks independently with no memory of earlier results, so the same line can
        /// come back twice in a row.
        /// </summary>
        public string GetTaskCompletedMessage()
        {
            return _TaskCompletedMessages[new Random().Next(0, _TaskCompletedMessages.Count)];
        }
    }
}
