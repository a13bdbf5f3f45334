// Stands in for BranchXamarinSDK (Branch's Android binding; Android is not on this machine): no session is started and there are no referring parameters.
using System.Collections.Generic;
using Android.Content;

namespace BranchXamarinSDK
{
    public class BranchError
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class BranchUniversalObject
    {
    }

    public class BranchLinkProperties
    {
    }

    public interface IBranchIdentityInterface
    {
        void IdentitySet(Dictionary<string, object> data);
        void IdentityRequestError(BranchError error);
        void LogoutComplete();
    }

    public interface IBranchBUOSessionInterface
    {
        void InitSessionComplete(BranchUniversalObject buo, BranchLinkProperties blp);
        void SessionRequestError(BranchError error);
    }

    public class Branch
    {
        private static readonly Branch _Instance = new Branch();

        public static Branch GetInstance() => _Instance;

        /// <summary>
        /// The callback is never invoked here, so IdentitySet or IdentityRequestError never runs,
        /// unlike the SDK, which reports through one of them.
        /// </summary>
        public void SetIdentity(string userId, IBranchIdentityInterface callback)
        {
        }

        public void Logout(IBranchIdentityInterface callback)
        {
        }

        public void UserCompletedAction(string action, Dictionary<string, object> metadata)
        {
        }

        public Dictionary<string, object> GetFirstReferringParams() => new Dictionary<string, object>();

        public Dictionary<string, object> GetLastReferringParams() => new Dictionary<string, object>();
    }

    public static class BranchAndroid
    {
        public static void GetAutoInstance(Context context)
        {
        }

        public static void Init(Context context, string branchKey, IBranchBUOSessionInterface callback)
        {
        }
    }
}
