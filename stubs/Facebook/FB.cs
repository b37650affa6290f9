// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in with no network. It answers
// "not logged in" unless a test's own call gives the device an account (SetUser). Like the SDK,
// it calls back in a later frame, through PlayerLoop.QueueOnMainThread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// The profile and friend list of a Facebook account.
    /// </summary>
    public class FacebookAccount
    {
        public string Id;
        public string FirstName;
        public string LastName;
        public string Gender;
        public string Birthday;
        public List<string> FriendIds = new List<string>();
    }

    public static class FB
    {
        private static FacebookAccount account;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// The signed-in account, null while logged out.
        /// </summary>
        public static FacebookAccount CurrentUser
        {
            get { return IsLoggedIn ? account : null; }
        }

        /// <summary>
        /// Test hook: the account this device can sign into (null: none). signedIn is a session
        /// kept from an earlier run, so the SDK is logged in as soon as it is initialised.
        /// </summary>
        public static void SetUser(FacebookAccount user, bool signedIn = false)
        {
            account = user;
            IsLoggedIn = user != null && signedIn;
        }

        public static void Init(Action onInitComplete)
        {
            PlayerLoop.QueueOnMainThread(() =>
            {
                IsInitialized = true;
                onInitComplete();
            });
        }

        /// <summary>
        /// Calls back with true when the device has an account to sign into.
        /// </summary>
        public static void LogIn(Action<bool> callback)
        {
            PlayerLoop.QueueOnMainThread(() =>
            {
                IsLoggedIn = IsInitialized && account != null;
                callback(IsLoggedIn);
            });
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
        }
    }
}
