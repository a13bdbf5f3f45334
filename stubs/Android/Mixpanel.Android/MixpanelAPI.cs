// Stands in for the Mixpanel Android SDK's MixpanelAPI (not in MixpanelDroid's partial binding; Android is not on this machine): it keeps the distinct id and sends nothing.
using System;
using Android.Content;
using Org.Json;

namespace Mixpanel.Android.MpMetrics
{
    public class MixpanelAPI : Java.Lang.Object
    {
        private MixpanelAPI()
        {
        }

        public string DistinctId { get; private set; } = Guid.NewGuid().ToString();

        public IPeople People { get; } = new PeopleStandIn();

        /// <summary>
        /// Each call makes a new instance with a new random distinct id, unlike Mixpanel, which
        /// keeps one instance per token.
        /// </summary>
        public static MixpanelAPI GetInstance(Context context, string token) => new MixpanelAPI();

        public void Identify(string distinctId) => DistinctId = distinctId;

        public void Alias(string alias, string original)
        {
        }

        public void RegisterSuperProperties(JSONObject superProperties)
        {
        }

        public void Track(string eventName)
        {
        }

        public void Track(string eventName, JSONObject properties)
        {
        }

        public void Flush()
        {
        }

        public void Reset() => DistinctId = Guid.NewGuid().ToString();

        public interface IPeople
        {
            void Identify(string distinctId);
            void Set(JSONObject properties);
            void SetPushRegistrationId(string registrationId);
            void ClearPushRegistrationId();
        }

        private class PeopleStandIn : IPeople
        {
            public void Identify(string distinctId)
            {
            }

            public void Set(JSONObject properties)
            {
            }

            public void SetPushRegistrationId(string registrationId)
            {
            }

            public void ClearPushRegistrationId()
            {
            }
        }
    }
}
