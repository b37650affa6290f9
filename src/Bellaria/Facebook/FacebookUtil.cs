using System;
using Facebook.Unity;

namespace Bellaria.Facebook
{
    /// <summary>
    /// Wraps the Facebook SDK. When Initialize finds a session kept by the SDK, it raises OnLogin
    /// with the id, OnUserInfoReady with the profile and OnFriendsReady once FriendIds holds the
    /// friends' ids.
    /// </summary>
    public static class FacebookUtil
    {
        public static event Action<User> OnUserInfoReady;
        public static event Action OnLogout;
        public static event Action<string> OnLogin;
        public static event Action OnFriendsReady;

        public static bool Initialized
        {
            get { return FB.IsInitialized; }
        }

        public static bool Connected
        {
            get { return FB.IsInitialized && FB.IsLoggedIn; }
        }

        /// <summary>
        /// Facebook ids of the signed-in player's friends, empty while logged out. Friend scores are
        /// asked for with these.
        /// </summary>
        public static string[] FriendIds
        {
            get { return friendIds; }
        }

        private static string[] friendIds = new string[0];

        public static void Initialize()
        {
            FB.Init(() =>
            {
                if (FB.IsLoggedIn)
                {
                    LoggedIn();
                }
            });
        }

        /// <summary>
        /// The logout button's handler, and the only source of OnLogout.
        /// </summary>
        public static void Logout()
        {
            FB.LogOut();
            friendIds = new string[0];
            if (OnLogout != null)
            {
                OnLogout();
            }
        }

        private static void LoggedIn()
        {
            FacebookAccount account = FB.CurrentUser;
            if (OnLogin != null)
            {
                OnLogin(account.Id);
            }

            User user = new User()
            {
                FBId = account.Id,
                FirstName = account.FirstName,
                LastName = account.LastName,
                Gender = account.Gender,
                Birthday = account.Birthday
            };
            if (OnUserInfoReady != null)
            {
                OnUserInfoReady(user);
            }

            friendIds = account.FriendIds.ToArray();
            if (OnFriendsReady != null)
            {
                OnFriendsReady();
            }
        }
    }
}
