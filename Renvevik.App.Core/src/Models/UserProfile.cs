/*
 * Process-wide singleton holding a User. Instance creates it lazily with double-checked locking.
 * Reset discards it, so the next Instance call builds a fresh profile whose User is null, while
 * callers still holding the old object keep its data.
 */
namespace Renvevik.App.Core.Models
{
    public class UserProfile
    {
        private static UserProfile instance;
        private static readonly object syncRoot = new object();

        public User User;

        private UserProfile()
        {
        }

        public static UserProfile Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new UserProfile();
                        }
                    }
                }
                return instance;
            }
        }

        public static void Reset()
        {
            lock (syncRoot)
            {
                instance = null;
            }
        }
    }
}
