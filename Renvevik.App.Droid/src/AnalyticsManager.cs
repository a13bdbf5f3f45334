/*
 * Android implementation of the core analytics manager that sends each event to Branch, Mixpanel
 * and App Center. Initialise must run first with an Android Context. It creates the Mixpanel
 * instance with a Platform super property and starts Branch with this object as the session
 * callback. Branch then calls InitSessionComplete and IdentitySet, which copy the base class's
 * attribution super properties into Mixpanel. Login and Register identify the user in Mixpanel and
 * Branch and attach the stored device token. Logout resets Mixpanel to a fresh random anonymous
 * identity.
 */
using Android.Content;
using BranchXamarinSDK;
using Microsoft.AppCenter.Analytics;
using MvvmCross;
using Org.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using MixPanelAPI = Mixpanel.Android.MpMetrics.MixpanelAPI;


namespace Renvevik.App.Droid
{
    public class AnalyticsManager : Core.AnalyticsManager, 
                                    IBranchIdentityInterface,
                                    IBranchBUOSessionInterface
	{
        /// <summary>
        /// Set only by Initialise. TrackEvent tolerates null here through null-conditional calls,
        /// but Login, Register and Logout do not.
        /// </summary>
        private Branch _Branch;

        /// <summary>
        /// Internal so NotificationService can reach it and clear the Mixpanel push registration ID
        /// when unregistering.
        /// </summary>
        internal MixPanelAPI _Mixpanel;

        private Core.IAppCenterManager _AppCenterManager;

        public AnalyticsManager() : base()
        {
            // Resolved from the MvvmCross container at construction, so the App Center manager
            // must be registered before this class is created.
            _AppCenterManager = Mvx.IoCProvider.Resolve<Core.IAppCenterManager>();
        }
        
        public override void Initialise(object launchOptions)
        {
            // launchOptions must be an Android Context; any other type throws InvalidCastException
            // here.
            var context = (Context) launchOptions;

            _Mixpanel = MixPanelAPI.GetInstance(context, "YOUR_MIXPANEL_TOKEN");

            var additionalTrackingData = new Dictionary<string, string>()
            {
                { "Platform", "Mobile" }
            };

            // Super properties are attached to every later Mixpanel event, so each event carries
            // Platform=Mobile.
            _Mixpanel.RegisterSuperProperties(new JSONObject(additionalTrackingData));

			// Passing this registers the session callbacks, so Branch later calls
			// InitSessionComplete or SessionRequestError on this object.
			BranchAndroid.Init(context, "YOUR_BRANCH_KEY", this);

			_Branch = Branch.GetInstance();           
        }

        public void IdentityRequestError(BranchError error)
        {
            Console.WriteLine($"Branch Identity Request Error - code: {error.ErrorCode}, message: {error.ErrorMessage}");
        }

        /// <summary>
        /// Branch calls this after SetIdentity in Login or Register succeeds. Attribution is pushed
        /// again so the identified Mixpanel profile also receives it.
        /// </summary>
        public void IdentitySet(Dictionary<string, object> data)
        {
            UpdateMixpanelAttribution();
        }

        private void UpdateMixpanelAttribution()
        {
            // The attribution dictionary comes from the base class, which fills it in
            // ProcessBranchData. When it is empty, nothing is sent to Mixpanel.
            var attribution = base.GetSuperProperties();

            if (attribution.Count > 0)
            {
                var attributionJsonObject = new JSONObject(attribution);

                _Mixpanel.RegisterSuperProperties(attributionJsonObject);
                // The same properties are sent both to events, as super properties, and to the
                // people profile.
                _Mixpanel.People.Set(attributionJsonObject);
            }
        }

        public override void Login(Core.Models.User user)
        {
            _UserID = user.ID;

            // Login identifies an existing user ID, whereas Register uses Alias to link the
            // anonymous distinct ID to the new account.
            _Mixpanel.Identify(user.ID);
            _Mixpanel.People.Identify(user.ID);

            // set push id
            if (!string.IsNullOrWhiteSpace(Core.Common.Settings.DeviceToken))
                _Mixpanel.People.SetPushRegistrationId(Core.Common.Settings.DeviceToken);

            _Mixpanel.Flush();

            // update branch
            _Branch.SetIdentity(user.ID, this);

            _AppCenterManager.TrackEvent("Login");
        }

        public override void Register(Core.Models.User user)
        {
            _UserID = user.ID;

            // Alias links the current anonymous DistinctId to the new user ID, so events recorded
            // before registration count toward the account.
            _Mixpanel.Alias(user.ID, _Mixpanel.DistinctId);
            _Mixpanel.People.Identify(user.ID);

            // set push id
            if (!string.IsNullOrWhiteSpace(Core.Common.Settings.DeviceToken))
                _Mixpanel.People.SetPushRegistrationId(Core.Common.Settings.DeviceToken);

            _Mixpanel.Flush();

            // update branch
            _Branch.SetIdentity(user.ID, this);

            _AppCenterManager.TrackEvent("New Registration");
        }

        public override void Logout(string userID)
        {
            _UserID = null;

            // When Branch finishes, it calls the explicit LogoutComplete implementation at the end
            // of this class.
            _Branch.Logout((IBranchIdentityInterface)this);

            // The event is tracked and flushed before Reset, so it is still attributed to the
            // outgoing user.
            TrackEvent("Logout");

            _Mixpanel.Flush();
            _Mixpanel.Reset();

            // A new GUID gives the post-logout session its own distinct ID, so its events do not
            // merge with the previous user's.
            var anonymousUserID = Guid.NewGuid().ToString();

            _Mixpanel.Identify(anonymousUserID);
            _Mixpanel.People.Identify(anonymousUserID);

            var additionalTrackingData = new Dictionary<string, string>()
            {
                { "Platform", "Mobile" }
            };

            // Reset clears the super properties, so Platform is registered again here, as in
            // Initialise.
            _Mixpanel.RegisterSuperProperties(new JSONObject(additionalTrackingData));
        }

        public override void TrackEvent(string action)
        {
			// All three providers are called inside one try. An exception from one provider skips
			// the providers after it and is swallowed, so tracking never throws to callers.
			try
			{
				_Branch?.UserCompletedAction(action, null);
                _Mixpanel?.Track(action);
                _AppCenterManager?.TrackEvent(action);
            }
            catch (Exception)
            {

            }
        }

        public override void TrackEvent(string action, Dictionary<string, object> data)
        {
            try
            {
				_Branch?.UserCompletedAction(action, data);
                _Mixpanel?.Track(action, new JSONObject(data));
                // App Center takes only string properties, so each value is converted with
                // ToString. A null value throws and is swallowed, by which point Branch and
                // Mixpanel may already have received the event.
                _AppCenterManager?.TrackEvent(action, data.ToDictionary(d => d.Key, d => d.Value.ToString()));
            }
            catch (Exception)
            {

            }
        }

		public void SessionRequestError(BranchError error)
		{
            Console.WriteLine("Branch session initialization error: " + error.ErrorCode.ToString());

            Console.WriteLine(error.ErrorMessage);
		}

		public void InitSessionComplete(BranchUniversalObject buo, BranchLinkProperties blp)
		{
            try
            {
                // The first referring parameters describe the install-time referral and the last
                // describe the most recent link opened. Both are passed to the base class to build
                // attribution.
                var parameters = _Branch.GetFirstReferringParams();
                var latestParameters = _Branch.GetLastReferringParams();

                base.ProcessBranchData(parameters, latestParameters);

                UpdateMixpanelAttribution();

                // Attribution is registered before this event, so the session event already
                // carries it.
                TrackEvent("User session started");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Explicit interface implementation that routes Branch's logout callback to the base
        /// class.
        /// </summary>
        void IBranchIdentityInterface.LogoutComplete()
        {
            base.LogoutComplete();
        }
    }
}
